using System;
using System.Windows;

namespace PlayerOOB.Helper
{
    public class DomainHelper
    {
        #region GetDomainIdentityOK
        public static string GetDomainIdentityOK(string domain)
        {

            return String.IsNullOrEmpty(domain) ? Application.Current.Host.Source.AbsoluteUri.Replace(Application.Current.Host.Source.AbsolutePath, "") : domain;
        }
        #endregion GetDomainIdentityOK
    }
}
