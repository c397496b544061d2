/*
 * Carries campaign search criteria with no validation attributes. Names, status, type and assignee
 * are strings, and the start and end dates are nullable, so an unset bound stays null rather than
 * taking a default date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class CampaignRequestModel
    {
        public string selectedTab { get; set; }

        public string CampaignName1
        {
            get;
            set;
        }

        /// <summary>
        /// OnlyMyItems is text, not a bool.
        /// </summary>
        public string OnlyMyItems
        {
            get;
            set;
        }

        public string CampaignName2
        {
            get;
            set;
        }

        public DateTime? StartDate
        {
            get;
            set;
        }

        public DateTime? EndDate
        {
            get;
            set;
        }

        public string Status
        {
            get;
            set;
        }

        public string CampaignType
        {
            get;
            set;
        }

        public string AssignedTo
        {
            get;
            set;
        }
    }
}
