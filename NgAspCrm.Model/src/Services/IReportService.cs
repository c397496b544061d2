/*
 * Returns a report's raw bytes for a report id and search-criteria string.
 */
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    public interface IReportService
    {
        byte[] GetReport(string reportId, string searchCriteria);
    }
}
