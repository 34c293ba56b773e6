/*
 * Declares alert retrieval with an optional status filter: a running total, the full list and
 * single alerts as observables, and one page at a time as a task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Tracker.Common.Models.Api;
using Tracker.Common.Enums.Api;
using System;

namespace Tracker.Common.Services
{
    public interface IAlertsService
    {
        int TotalAlertsAvailables { get; }

        IObservable<List<AlertData>> GetAlertsList(bool sortAsc, AlertStatus? status = null);

        Task<ResponseApiAlerts> GetPageAlerts(int page, bool sortAsc, AlertStatus? status = null);

        IObservable<AlertData> GetAlertDetail(string id);

    }
}
