// Stands in for the tracking servers the code names (portal, dashboard, device hub, gateway, messages): answers their routes from seed.json and keeps what the app posts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tracker.Common.Extensions;
using Tracker.Common.Models.Api;
using Tracker.Common.Models.Api.GarageViews;
using Tracker.Common.Models.Api.HomeViews;
using Tracker.Common.Models.Api.StatisticsView;
using Tracker.Common.Models.Api.TripViews;
using Tracker.Common.Models.Configurations;

var dir = typeof(Data).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProjectDir").Value;
var builder = WebApplication.CreateBuilder(args);
var cfg = builder.Configuration;
var data = new Data(cfg["seed"] ?? Path.Combine(dir, "seed.json"), cfg["state"] ?? Path.Combine(dir, "data", "state"));
var cert = cfg["cert"] ?? Path.Combine(dir, "cert", "server");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k =>
{
	k.Listen(IPAddress.Loopback, int.Parse(cfg["http"] ?? "80"));
	k.Listen(IPAddress.Loopback, int.Parse(cfg["https"] ?? "443"), l => l.UseHttps(X509Certificate2.CreateFromPemFile(cert + ".crt", cert + ".key")));
});
var app = builder.Build();
// A web server takes "//" in a path as "/".
app.Use((c, next) => { c.Request.Path = new PathString(c.Request.Path.Value.Replace("//", "/")); return next(); });
app.UseRouting();

var refitJson = Refit.SystemTextJsonContentSerializer.GetDefaultJsonSerializerOptions();
// Refit clients read with System.Text.Json and Refit's options; HttpProvider and 002 read with Newtonsoft.
IResult Stj(object o) => o == null ? Results.NotFound() : Results.Text(System.Text.Json.JsonSerializer.Serialize(o, o.GetType(), refitJson), "application/json");
IResult Json(object o) => o == null ? Results.NotFound() : Results.Text(JsonConvert.SerializeObject(o), "application/json");
IResult Auth(HttpContext c, bool viewer, Func<string, IResult> answer)
{
	if (c.Request.Headers["App-Key"] != (string)data.Seed["AppKey"]) return Results.StatusCode(403);
	string h = c.Request.Headers.Authorization, user = null;
	try
	{
		var p = h != null && h.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(h.Substring(6))).Split(':', 2) : null;
		user = (string)data.Seed["Users"].FirstOrDefault(u => p?.Length == 2 && (string)u["User"] == p[0] && (string)u["Password"] == p[1])?["User"];
	}
	catch (FormatException) { }
	if (user == null) { c.Response.Headers.WWWAuthenticate = "Basic realm=\"tracker\""; return Results.StatusCode(401); }
	if (viewer && !(bool)data.User(user)["Viewer"]) return Results.StatusCode(403);
	return answer(user);
}

// www.portal.example: the user API (Refit, and HttpProvider's "config") and the device config.
var portal = app.MapGroup("/outbound/driver/1.0").RequireHost("www.portal.example");
portal.MapGet("/user/{client}", (HttpContext c, string client) => Auth(c, false, u => Stj(data.User(u)["Configuration"].ToObject<UserConfigurationParams>())));
portal.MapGet("/config", (HttpContext c) => Auth(c, false, u => Json(data.User(u)["Configuration"].ToObject<UserConfigurationParams>())));
portal.MapGet("/home/tracker", (HttpContext c) => Auth(c, false, u => Stj(data.HomeTracker(u))));
portal.MapGet("/home/driver", (HttpContext c) => Auth(c, false, u => Stj(data.HomeDriver(u))));
portal.MapGet("/home/fleet", (HttpContext c) => Auth(c, false, u => Stj(data.HomeFleet(u))));
portal.MapGet("/vehicles", (HttpContext c) => Auth(c, false, u => Stj(new VehiclesData { Vehicles = data.Vehicles })));
portal.MapGet("/vehicle/{id:int}", (HttpContext c, int id) => Auth(c, false, u => Stj(data.Vehicles.FirstOrDefault(v => v.Id == id))));
portal.MapGet("/trips", (HttpContext c) => Auth(c, false, u => Stj(new TripsData { Trips = data.TripsOf(u).OrderByDescending(t => t.Data.StartPointDate).Select(t => t.Data).ToList() })));
portal.MapGet("/trip/{id:int}", (HttpContext c, int id) => Auth(c, false, u => Stj(data.TripsOf(u).FirstOrDefault(t => t.Data.Id == id)?.Data)));
portal.MapGet("/statistics/{type}/{date:int}/{filter:int}", (HttpContext c, string type, int date, int filter) => Auth(c, false, u =>
	Enum.TryParse<Stat>(type, true, out var s) && date >= 0 && date <= 2 ? Stj(data.Statistics(u, s, date, filter)) : Results.BadRequest()));
app.MapGet("/outbound/device/1.0/config", () => Stj(data.Seed["DeviceConfig"].ToObject<ConfigDeviceModel>())).RequireHost("www.portal.example");
// The config's admin side (not called by the app): a PUT replaces the device config served until the server stops ("null": none, so 404).
app.MapPut("/outbound/device/1.0/config", async (HttpContext c) => { data.Seed["DeviceConfig"] = JToken.Parse(await new StreamReader(c.Request.Body).ReadToEndAsync()); return Results.Ok(); }).RequireHost("www.portal.example");
app.MapGet("/images/{name}", (string name) => Results.Bytes(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII="), "image/png")).RequireHost("www.portal.example");
// The map's geocoder: addresses near a position, or positions of an address.
app.MapGet("/geocode", (double? lat, double? lon, string address) => Json(lat.HasValue && lon.HasValue
	? data.Seed["Places"].OrderBy(p => Math.Pow((double)p["Latitude"] - lat.Value, 2) + Math.Pow((double)p["Longitude"] - lon.Value, 2)).Take(1).Select(p => (string)p["Address"]).ToList<object>()
	: data.Seed["Places"].Where(p => address != null && ((string)p["Address"]).Contains(address, StringComparison.OrdinalIgnoreCase)).Select(p => new { Latitude = (double)p["Latitude"], Longitude = (double)p["Longitude"] }).ToList<object>()))
	.RequireHost("www.portal.example");

// demo.dashboard.example: the viewer API (devices, alerts, commands).
var viewer = app.MapGroup("/api/1.2").RequireHost("demo.dashboard.example");
viewer.MapGet("/devices", (HttpContext c, int limit, int offset, string order, string name, int? status) => Auth(c, true, u =>
	Json(data.Page("Devices", limit, offset, order, name, j => status == null || (int)j.ToObject<DeviceData>().ExtractDeviceStatus() == status))));
viewer.MapGet("/devices/{id}", (HttpContext c, string id) => Auth(c, true, u => Json(data.Find("Devices", id) is JToken d ? new JObject { ["Device"] = d } : null)));
viewer.MapGet("/alerts", (HttpContext c, int limit, int offset, string order, string name, int? status) => Auth(c, true, u =>
	Json(data.Page("Alerts", limit, offset, order, name, j => status == null || (int)j.ToObject<AlertData>().ExtractAlertStatus() == status))));
viewer.MapGet("/alerts/{id}", (HttpContext c, string id) => Auth(c, true, u => Json(data.Find("Alerts", id) is JToken a ? new JObject { ["Alert"] = a } : null)));
viewer.MapPost("/messages", async (HttpContext c) =>
{
	var form = System.Web.HttpUtility.ParseQueryString(await new StreamReader(c.Request.Body).ReadToEndAsync());
	return Auth(c, true, u => data.Find("Devices", form["deviceId"]) == null || string.IsNullOrEmpty(form["commandType"]) ? Results.BadRequest()
		: Json(data.Keep("Commands", new JObject { ["User"] = u, ["DeviceId"] = form["deviceId"], ["CommandType"] = form["commandType"], ["CommandValue"] = form["commandValue"], ["Received"] = DateTime.UtcNow }, new JObject { ["Success"] = true })));
});

// test.devicehub.example: the app's event frames, posted as JSON by Refit.
app.MapPost("/", async (HttpContext c) =>
{
	JObject frame;
	try { frame = Data.Load(await new StreamReader(c.Request.Body).ReadToEndAsync()); }
	catch (JsonException) { return Results.BadRequest(); }
	var id = frame.GetValue("EventID", StringComparison.OrdinalIgnoreCase)?.ToString().ToLowerInvariant();
	var value = frame.GetValue("EventValue", StringComparison.OrdinalIgnoreCase);
	if ((id == "message" || id == "6") && value != null)
		data.Keep("Messages", new JObject { ["Direction"] = 1, ["Value"] = value, ["Created"] = frame.GetValue("Created", StringComparison.OrdinalIgnoreCase), ["Identifier"] = frame.GetValue("PhoneId", StringComparison.OrdinalIgnoreCase) }, true);
	bool log = id == "logfile" || id == "7";
	if ((log || id == "photo" || id == "5") && value != null)
		value.Replace(data.Save((log ? "log-" : "photo-") + DateTime.UtcNow.Ticks + (log ? ".txt" : ".jpg"), Convert.FromBase64String((string)value)));
	frame["Received"] = DateTime.UtcNow;
	return data.Keep("Frames", frame, Results.Ok());
}).RequireHost("test.devicehub.example");
// What the hub has kept (the frames and the files they carried), for whoever checks it; the app reads nothing back.
app.MapGet("/", () => Json(new JArray(data.All("Frames")))).RequireHost("test.devicehub.example");
app.MapGet("/files/{name}", (string name) => Results.Bytes(data.Read(name), "application/octet-stream")).RequireHost("test.devicehub.example");

// www.gateway.example: text frames and file uploads.
app.MapPost("/{client}/listener/Lip", (string client, string frame) => data.Keep("Frames", new JObject { ["Client"] = client, ["Frame"] = frame, ["Received"] = DateTime.UtcNow }, Results.Ok()))
	.RequireHost("www.gateway.example");
app.MapPost("/{client}/fileupload/Lip", async (HttpContext c, string client, string name, string frame) =>
{
	var body = new MemoryStream();
	await c.Request.Body.CopyToAsync(body);
	return data.Keep("Frames", new JObject { ["Client"] = client, ["Frame"] = frame, ["File"] = data.Save(Path.GetFileName(name ?? "upload.bin"), body.ToArray()), ["Received"] = DateTime.UtcNow }, Results.Ok());
}).RequireHost("www.gateway.example");

// www.messages.example: the conversation, newest first, dates as yyyyMMddHHmmss (UTC).
app.MapGet("/outbound/data/v1/messages", (string identifier) => Json(new JObject
{
	["GetJsonMessagesResult"] = new JArray(data.All("Messages").Where(m => m["Identifier"] == null || (string)m["Identifier"] == identifier)
		.OrderByDescending(Created).Select(m => new JObject { ["Direction"] = m["Direction"], ["Value"] = m["Value"], ["Created"] = Created(m).ToString("yyyyMMddHHmmss") }))
})).RequireHost("www.messages.example");

app.Run();

static DateTime Created(JToken m) => Data.Utc(m["Created"]);

enum Stat { Score, Efficiency, Consumption, Distance, Ranking }

class Trip
{
	public TripData Data;
	public string Driver;
	public double Idle, Overspeed;
	public int Events => Data.Segments?.Sum(s => s.Events?.Count ?? 0) ?? 0;
	// A trip starts at 100 points and loses 10 for each event on it.
	public double Score => Math.Max(0, 100 - 10 * Events);
}

class Data
{
	public readonly JObject Seed;
	public readonly List<VehicleData> Vehicles;
	readonly List<Trip> trips;
	readonly DateTime today;
	readonly string stateDir;
	readonly JObject state;

	public Data(string seedFile, string stateDir)
	{
		Seed = Load(File.ReadAllText(seedFile));
		Vehicles = Seed["Vehicles"].ToObject<List<VehicleData>>();
		today = Utc(Seed["Today"]);
		trips = Seed["Trips"].Select(t => new Trip { Data = t.ToObject<TripData>(), Driver = (string)t["Driver"], Idle = (double)t["IdleTime"], Overspeed = (double)t["OverspeedTime"] }).ToList();
		foreach (var t in trips)
		{
			t.Data.TripTime = Math.Round((t.Data.EndPointDate - t.Data.StartPointDate).TotalHours, 2);
			t.Data.TripConsumptionPerKilometer = t.Data.TripDistance > 0 ? Math.Round(t.Data.TripConsumption / t.Data.TripDistance, 4) : 0;
		}
		this.stateDir = stateDir;
		var file = Path.Combine(stateDir, "state.json");
		state = File.Exists(file) ? Load(File.ReadAllText(file)) : new JObject();
	}

	public static JObject Load(string text) => JObject.Load(new JsonTextReader(new StringReader(text)) { DateTimeZoneHandling = DateTimeZoneHandling.Utc });

	public static DateTime Utc(JToken t) => t.ToObject<DateTimeOffset>().UtcDateTime;

	public JToken User(string user) => Seed["Users"].First(u => (string)u["User"] == user);

	public IEnumerable<Trip> TripsOf(string user) => trips.Where(t => t.Driver == user);

	public IEnumerable<JToken> All(string list)
	{
		lock (state)
			return (Seed[list] ?? new JArray()).Concat(state[list] ?? new JArray()).ToList();
	}

	public JToken Find(string list, string id) => Seed[list].FirstOrDefault(j => (string)j["Id"] == id);

	/// <summary>Keeps what the app posted, in memory and in the state file, and gives the answer.</summary>
	public T Keep<T>(string list, JObject item, T answer)
	{
		lock (state)
		{
			((JArray)(state[list] ??= new JArray())).Add(item);
			Directory.CreateDirectory(stateDir);
			File.WriteAllText(Path.Combine(stateDir, "state.json"), state.ToString());
		}
		Console.WriteLine($"kept {list}: {item.ToString(Formatting.None).Substring(0, Math.Min(200, item.ToString(Formatting.None).Length))}");
		return answer;
	}

	public string Save(string name, byte[] bytes)
	{
		Directory.CreateDirectory(Path.Combine(stateDir, "files"));
		System.IO.File.WriteAllBytes(Path.Combine(stateDir, "files", name), bytes);
		return name;
	}

	public byte[] Read(string name) => System.IO.File.ReadAllBytes(Path.Combine(stateDir, "files", Path.GetFileName(name)));

	public JObject Page(string list, int limit, int offset, string order, string name, Func<JToken, bool> status)
	{
		var items = Seed[list].Where(j => (name == null || ((string)j["Name"]).Contains(name, StringComparison.OrdinalIgnoreCase)) && status(j));
		items = order == "desc" ? items.OrderByDescending(j => (string)j["Name"]) : items.OrderBy(j => (string)j["Name"]);
		return new JObject { [list] = new JArray(items.Skip(offset).Take(limit)), ["Total"] = items.Count() };
	}

	public HomeTrackerData HomeTracker(string user)
	{
		var t = TripsOf(user).ToList();
		return new HomeTrackerData
		{
			TotalTrips = t.Count,
			TotalDistance = t.Sum(x => x.Data.TripDistance),
			TotalTime = Math.Round(t.Sum(x => x.Data.TripTime), 2),
			TotalIdle = Math.Round(t.Sum(x => x.Idle), 2),
			TotalConsumption = Math.Round(t.Sum(x => x.Data.TripConsumption), 2),
			TotalPenalties = t.Sum(x => x.Events),
			LastTrip = t.OrderByDescending(x => x.Data.StartPointDate).FirstOrDefault()?.Data
		};
	}

	public HomeDrivingBehaviourData HomeDriver(string user)
	{
		var t = TripsOf(user).ToList();
		double time = t.Sum(x => x.Data.TripTime), distance = t.Sum(x => x.Data.TripDistance);
		int penalties = Math.Max(1, t.Sum(x => x.Events));
		return new HomeDrivingBehaviourData
		{
			Score = t.Count == 0 ? 0 : (int)Math.Round(t.Average(x => x.Score)),
			Overspeed = time > 0 ? (int)Math.Round(100 * t.Sum(x => x.Overspeed) / time) : 0,
			Idle = time > 0 ? (int)Math.Round(100 * t.Sum(x => x.Idle) / time) : 0,
			PenaltyEveryKm = Math.Round(distance / penalties, 1),
			PenaltyEveryHours = Math.Round(time / penalties, 1),
			// The carbon footprint in kg of CO2: 2.31 kg for each litre burnt.
			Efficiency = Math.Round(t.Sum(x => x.Data.TripConsumption) * 2.31, 1)
		};
	}

	/// <summary>Ranks in the fleet this month (of Today); a trend is last month's rank minus this one's.</summary>
	public HomeGamificationData HomeFleet(string user)
	{
		var now = new DateTime(today.Year, today.Month, 1);
		int Rank(DateTime from, Func<List<Trip>, double> better)
		{
			var values = Seed["Users"].Select(u => (string)u["User"]).ToDictionary(u => u, u => InPeriod(TripsOf(u), from, from.AddMonths(1)).ToList())
				.ToDictionary(p => p.Key, p => p.Value.Count == 0 ? double.MinValue : better(p.Value));
			return 1 + values.Count(v => v.Value > values[user]);
		}
		int global = Rank(now, t => t.Average(x => x.Score)), overspeed = Rank(now, t => -t.Sum(x => x.Overspeed) / t.Sum(x => x.Data.TripTime));
		int idle = Rank(now, t => -t.Sum(x => x.Idle) / t.Sum(x => x.Data.TripTime)), events = Rank(now, t => -t.Sum(x => x.Events) / t.Sum(x => x.Data.TripDistance));
		var last = now.AddMonths(-1);
		return new HomeGamificationData
		{
			GlobalRank = global, GlobalTrend = Rank(last, t => t.Average(x => x.Score)) - global,
			OverspeedRank = overspeed, OverspeedTrend = Rank(last, t => -t.Sum(x => x.Overspeed) / t.Sum(x => x.Data.TripTime)) - overspeed,
			IdleRank = idle, IdleTrend = Rank(last, t => -t.Sum(x => x.Idle) / t.Sum(x => x.Data.TripTime)) - idle,
			EventsRank = events, EventsTrend = Rank(last, t => -t.Sum(x => x.Events) / t.Sum(x => x.Data.TripDistance)) - events
		};
	}

	static IEnumerable<Trip> InPeriod(IEnumerable<Trip> t, DateTime from, DateTime to) => t.Where(x => x.Data.StartPointDate.UtcDateTime >= from && x.Data.StartPointDate.UtcDateTime < to);

	/// <summary>
	/// date is the period kind (0 week, 1 month, 2 year) and filter its number: week of Today's year (weeks start on
	/// Sunday, week 1 holds 1 January), month of Today's year, or the year. One plot point a day with trips.
	/// </summary>
	public StatisticsData Statistics(string user, Stat type, int date, int filter)
	{
		var jan1 = new DateTime(today.Year, 1, 1);
		DateTime from = date == 0 ? jan1.AddDays(7 * (filter - 1) - (int)jan1.DayOfWeek) : date == 1 ? jan1.AddMonths(filter - 1) : new DateTime(filter, 1, 1);
		Func<DateTime, DateTime> next = date == 0 ? d => d.AddDays(7) : date == 1 ? d => d.AddMonths(1) : d => d.AddYears(1);
		List<PlotPoint> Points(DateTime f) => InPeriod(TripsOf(user), f, next(f)).GroupBy(x => x.Data.StartPointDate.UtcDateTime.Date).OrderBy(g => g.Key)
			.Select(g => new PlotPoint { Date = g.Key, Data = Math.Round(Value(type, g.ToList(), g.Key), 2) }).ToList();
		double Average(List<PlotPoint> p) => p.Count == 0 ? 0 : Math.Round(p.Average(x => x.Data), 2);
		var points = Points(from);
		return new StatisticsData { PlotPoints = points, AverageValue = Average(points), LastPeriodAverageValue = Average(Points(date == 0 ? from.AddDays(-7) : date == 1 ? from.AddMonths(-1) : from.AddYears(-1))) };
	}

	double Value(Stat type, List<Trip> day, DateTime d) => type switch
	{
		Stat.Score => day.Average(x => x.Score),
		Stat.Efficiency => day.Sum(x => x.Data.TripConsumption) * 100 / day.Sum(x => x.Data.TripDistance),
		Stat.Consumption => day.Sum(x => x.Data.TripConsumption),
		Stat.Distance => day.Sum(x => x.Data.TripDistance),
		// The driver's place that day among the fleet's drivers by score; drivers without trips come last.
		_ => 1 + Seed["Users"].Count(u => InPeriod(TripsOf((string)u["User"]), d, d.AddDays(1)).Select(x => x.Score).DefaultIfEmpty(-1).Average() > day.Average(x => x.Score))
	};
}
