/*
 * Builds a PDF report from search criteria that arrive as Base64-encoded UTF-8 JSON and a report
 * id ("1" for accounts, "2" for contacts). GetReport first calls LoadData, which decodes the
 * criteria, resolves the matching service from the Unity container and stores its results in one
 * of two list fields. NoDataLoaded and GetDataList then read those fields, so they depend on
 * LoadData having run first for the same id. An embedded RDLC definition is then bound to that
 * list and rendered as a letter-size PDF.
 */
using Microsoft.Practices.Unity;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using NgAspCrm.Model.Context;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;

namespace NgAspCrm.Model.Services
{
    public class ReportService : IReportService
    {
        /// <summary>
        /// Resolves IAccountService or IContactService on demand, so only the service a report id
        /// needs is created.
        /// </summary>
        private readonly IUnityContainer container;
        /// <summary>
        /// Both lists live on the instance, and LoadData replaces only the list for the requested
        /// id, so the other list keeps whatever an earlier call on this instance loaded.
        /// </summary>
        private List<AccountInfoModel> accountList;
        private List<ContactInfoModel> contactList;

        public ReportService(IUnityContainer container)
        {
            this.container = container;
        }

        public byte[] GetReport(string reportId, string searchCriteria)
        {
            LoadData(reportId, searchCriteria);

            var renderBytes = new byte[0];
            // An empty byte array means no rows, so callers get a zero-length result instead of a
            // rendered PDF with no data.
            if (NoDataLoaded(reportId))
            {
                return renderBytes;
            }

            var localReport = new LocalReport();
            LoadReportDefinition(localReport, reportId);
            
            // The data source name must match the dataset name declared in the RDLC file, or
            // rendering cannot bind the rows.
            var dataSource = new ReportDataSource("DataSet1", GetDataList(reportId));
            localReport.DataSources.Add(dataSource);
            var renderType = "pdf";
            var mimeType = "application/pdf";
            // Device info for a 8.5 by 11 inch page with all four margins at zero.
            var pageLayout = @"<DeviceInfo> <OutputFormat>PDF</OutputFormat> <PageWidth>8.5in</PageWidth> <PageHeight>11in</PageHeight> <MarginTop>0in</MarginTop> <MarginLeft>0in</MarginLeft> <MarginRight>0in</MarginRight> <MarginBottom>0in</MarginBottom></DeviceInfo>";
            string encoding, extension;

            Warning[] warnings;
            string[] streams;
            
            // The out parameters overwrite the preset mimeType, and the rendered warnings and
            // stream ids are discarded.
            renderBytes = localReport.Render(renderType, pageLayout, out mimeType, out encoding, out extension, out streams, out warnings);

            return renderBytes;
        }

        private void LoadData(string reportId, string searchCriteria)
        {
            // Invalid Base64 makes Convert.FromBase64String throw a FormatException, so bad
            // criteria fail before any service is called.
            searchCriteria = Encoding.UTF8.GetString(Convert.FromBase64String(searchCriteria));

            switch (reportId)
            {
                case "1":
                    var accountRequest = JsonConvert.DeserializeObject<AccountRequestModel>(searchCriteria);
                    var accountService = container.Resolve<IAccountService>();
                    accountList = new List<AccountInfoModel>(accountService.GetAccountInfo(accountRequest));
                    break;
                case "2":
                    var contactRequest = JsonConvert.DeserializeObject<ContactRequestModel>(searchCriteria);
                    var contactService = container.Resolve<IContactService>();
                    contactList = new List<ContactInfoModel>(contactService.GetContactInfo(contactRequest));
                    break;
                default:
                    break;
            }
        }

        private bool NoDataLoaded(string reportId)
        {
            var noData = false;

            switch (reportId)
            {
                case "1":
                    // A list counts as empty when it is null or has zero items, so a null service
                    // result also skips rendering.
                    noData = accountList != null ? accountList.Count == 0 : true;
                    break;
                case "2":
                    noData = contactList != null ? contactList.Count == 0 : true;
                    break;
                default:
                    break;
            }

            return noData;
        }
        private void LoadReportDefinition(LocalReport report, string reportId)
        {
            var reportName = string.Empty;
            switch (reportId)
            {
                case "1":
                    reportName = "AccountRpt";
                    break;
                case "2":
                    reportName = "ContactRpt";
                    break;
                default:
                    break;
            }

            if(string.IsNullOrWhiteSpace(reportName))
            {
                return;
            }

            // The resource name is built from the executing assembly's simple name, so for an
            // assembly named NgAspCrm.Model and id "2" it is
            // "NgAspCrm.Model.Reports.ContactRpt.rdlc".
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = new AssemblyName(assembly.FullName);
            using (Stream rdlcStream = assembly.GetManifestResourceStream(string.Format("{0}.Reports.{1}.rdlc", assemblyName.Name, reportName)))
            {
                report.LoadReportDefinition(rdlcStream);
            }
        }

        private IEnumerable GetDataList(string reportId)
        {
            IEnumerable dataList = null;
            switch (reportId)
            {
                case "1":
                    dataList = accountList;
                    break;
                case "2":
                    dataList = contactList;
                    break;
                default:
                    break;
            }

            return dataList;
        }
    }
}
