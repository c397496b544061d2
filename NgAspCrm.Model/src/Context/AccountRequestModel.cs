/*
 * Carries account search criteria as plain strings, together with a selectedTab value and two
 * separate name fields, AccountName1 and AccountName2. No property has a validation attribute, so
 * any field may arrive null, empty or of any length. Nothing in this class converts or checks the
 * values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class AccountRequestModel
    {
        public string selectedTab { get; set; }

        public string AccountName1
        {
            get;
            set;
        }

        public string BillingCity
        {
            get;
            set;
        }

        public string PhoneOffice
        {
            get;
            set;
        }

        public string BillingStreet
        {
            get;
            set;
        }

        public string BillingCountry
        {
            get;
            set;
        }

        /// <summary>
        /// OnlyMyItems is a string rather than a bool, so whatever reads it decides which text
        /// counts as set.
        /// </summary>
        public string OnlyMyItems
        {
            get;
            set;
        }

        public string AccountName2
        {
            get;
            set;
        }

        public string AnyAddress
        {
            get;
            set;
        }

        public string AnyPhone
        {
            get;
            set;
        }

        public string Website
        {
            get;
            set;
        }

        public string City
        {
            get;
            set;
        }

        public string AnyEmail
        {
            get;
            set;
        }

        /// <summary>
        /// AnnualRevenue and Employees stay strings, like their text columns on account, so no
        /// numeric parsing happens in this model.
        /// </summary>
        public string AnnualRevenue
        {
            get;
            set;
        }

        public string State
        {
            get;
            set;
        }

        public string Employees
        {
            get;
            set;
        }

        public string PostalCode
        {
            get;
            set;
        }

        public string Country
        {
            get;
            set;
        }

        public string TickerSymbol
        {
            get;
            set;
        }

        public string SICCode
        {
            get;
            set;
        }

        public string Rating
        {
            get;
            set;
        }

        public string Ownership
        {
            get;
            set;
        }

        /// <summary>
        /// AssignedTo, AccountType and Industry have no length limits here, unlike the same fields
        /// on AccountItemModel.
        /// </summary>
        public string AssignedTo
        {
            get;
            set;
        }

        public string AccountType
        {
            get;
            set;
        }

        public string Industry
        {
            get;
            set;
        }
    }
}
