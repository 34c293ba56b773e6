// The enums of SmartTracker. EventIdEnums numbers go into the frames the server receives.
namespace SmartTracker.Enums
{
    public enum EventIdEnums
    {
        Position = 0,
        Panic = 1,
        KeepAlive = 2,
        CheckIn = 3,
        PositionRequest = 4,
        Photo = 5,
        Message = 6,
        LogFile = 7,
        ActivityChanged = 8,
        LocationProviderChanged = 9,
        AppStatusChanged = 10,
        Connected = 11,
        Disconnected = 12,
        MapViewOn = 13,
        MapViewOff = 14,
        ChargeOn = 15,
        ChargeOff = 16,
        ReactiveActivityDetectionInited = 17,
        ReactiveActivityDetectionStopped = 18
    }

    public enum StatusEnums { DataSent, Sending, DataNotSent, FailedToSentData }

    public enum MenuPagesEnum { MenuHome, MenuGarage, MenuTrips, MenuStatistics, MenuMessaging, MenuLog, MenuSettings, MenuTracker }

    public enum AppModeEnum { Driver, Tracker }

    public enum GarageDetailViewEnum { DataDetail, MapDetail }

    public enum PushCommandTypeEnums { PositionRequest = (int)EventIdEnums.PositionRequest }

    public enum ActivityStatus { Unknown, Driving, Walking, Stopped }

    public enum LocationProvider { Gps, Network }

    public enum NativeLocationServiceConfiguration { Undefined, FastDriving, SlowDriving, Walking, Stopped, LowBattery, Custom }

    public enum BatteryPhoneStatus { Unknown, Charging, Discharging, Full, NotCharging }

    public enum HttpOperationMode { GET, POST, PUT, DELETE }

    public enum DateBy { Week = 0, Monthly = 1, Year = 2 }

    public enum StatisticsPagesEnum { Score, Efficiency, Consumption, Distance, Ranking }

    public enum VehicleStatesTypes { }

    public enum VehicleValueStatusEnum { UnderLimit, OnLimit, OverLimit }

    public enum TypePath { Local, File, Url }

    public enum MessageDirection { ClientSide = 1 }

    public enum EllipsizeModeEnum { Start, End }
}
