using System;
using System.Text;
using System.Web;
using System.Security.Cryptography;
using System.Text;

namespace NgAspCrm.Model.Services
{
    public static class ServiceHelper
    {
        public static string UserId
        {
            get
            { 
                string userId = null;
                if (HttpContext.Current != null &&
                    HttpContext.Current.Session["UserId"]!=null)
                {
                     userId = (string)HttpContext.Current.Session["UserId"];
                }
                return userId;
            }
            set
            {
                HttpContext.Current.Session["UserId"] = value;
            }
        }
        
        public static bool IsAdmin
        {
            get
            {
                var isAdmin = false;
                if (HttpContext.Current != null &&
                    HttpContext.Current.Session["IsAdmin"] != null)
                {
                    isAdmin = (bool)HttpContext.Current.Session["IsAdmin"];
                }
                return isAdmin;
            }
            set
            {
                HttpContext.Current.Session["IsAdmin"] = value;
            }
        }

        public static string BytesToHexString(byte[] value)
        {
            StringBuilder sb = new StringBuilder(value.Length * 2);
            foreach (byte b in value)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }

        public static string GetPasswordHash(string password)
        {
            if(String.IsNullOrEmpty(password))
            {
                return null;
            }
            UTF8Encoding encoding = new UTF8Encoding();
            var bytes = encoding.GetBytes(password);
            var md5 = new MD5CryptoServiceProvider();
            var hash = md5.ComputeHash(bytes);
            var hex = BytesToHexString(hash);
            return hex;
        }
    }
    
}
