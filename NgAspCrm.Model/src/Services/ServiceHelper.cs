/*
 * Keeps the signed-in user's id and admin flag in the ASP.NET session, looks up user names through
 * the Unity container and turns passwords into lowercase hex MD5 strings.
 */
using System;
using System.Linq;
using Microsoft.Practices.Unity;
using System.Text;
using System.Web;
using System.Security.Cryptography;

namespace NgAspCrm.Model.Services
{
    public static class ServiceHelper
    {
        /// <summary>
        /// Reads return null when there is no current HTTP context or no "UserId" session entry,
        /// while writes need a current request with a session.
        /// </summary>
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
        
        /// <summary>
        /// Defaults to false when there is no context or the "IsAdmin" entry was never set.
        /// </summary>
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

        /// <summary>
        /// The user name of a live user; empty for an unknown or deleted one, null when no id is
        /// recorded.
        /// </summary>
        public static string GetUserName(IUnityContainer container, string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            // Deleted users are filtered out in the query itself, so their ids yield an empty
            // string rather than a name.
            var user = container.Resolve<IUserService>().Queryable().FirstOrDefault(x => x.deleted == false && x.id == id);
            return user == null ? string.Empty : user.user_name;
        }

        public static string BytesToHexString(byte[] value)
        {
            // Each byte becomes exactly two lowercase hex digits, so the capacity is twice the
            // byte count. For example, {0x0A, 0xFF} gives "0aff".
            StringBuilder sb = new StringBuilder(value.Length * 2);
            foreach (byte b in value)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns null for a null or empty password. Otherwise it hashes the UTF-8 bytes of the
        /// password with MD5 and returns the 16-byte hash as a 32-character lowercase hex string.
        /// </summary>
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
