/*
 * Reads licence, database connection and service address settings from appSettings, and turns the
 * address lists into named ServiceUrl entries. LinaConfigOku must run before the properties or
 * GetServiceUrl carry any values; until then, GetServiceUrl returns an empty list.
 */
using ValleLio.Lib.CIstek;
using System;
using System.Collections.Generic;
using System.Configuration;

namespace ValleLio.WS.CIslem
{
    public class LinaConfig
    {
        string _lisansKodu, _host, _port, _serviceName, _user, _password;
        string[] _servisUrlsRemote, _servisUrls;
        public void LinaConfigOku()
        {
            LisansKodu = ConfigurationSettings.AppSettings["LisansNo"];
            Host = ConfigurationSettings.AppSettings["Host"];
            Port = ConfigurationSettings.AppSettings["Port"];
            ServiceName = ConfigurationSettings.AppSettings["HostserviceName"];
            User = ConfigurationSettings.AppSettings["User"];
            Password = ConfigurationSettings.AppSettings["Password"];
            if (ConfigurationSettings.AppSettings["ServisAdresleri"] != null)
            {
                // Line breaks and spaces are removed before splitting on commas, so "A=x;y,\r\n
                // B=z" becomes "A=x;y" and "B=z". If the key is absent, the array stays null.
                ServisUrls = ConfigurationSettings.AppSettings["ServisAdresleri"].Replace("\r\n", "").Replace(" ", "").Split(',');
            }
            if (ConfigurationSettings.AppSettings["ServisAdresleriUzak"] != null)
            {
                // The remote list has no property and can be reached only through
                // GetServiceUrl(false).
                _servisUrlsRemote = ConfigurationSettings.AppSettings["ServisAdresleriUzak"].Replace("\r\n", "").Replace(" ", "").Split(',');
            }
        }
        /// <summary>
        /// Each entry has the form name=url1;url2. The first url keeps the bare name and later ones
        /// get their index appended, so "Rapor=u1;u2;u3" yields Rapor→u1, Rapor1→u2 and Rapor2→u3.
        /// An entry without '=', such as one left empty by a trailing comma, throws at parcalar[1].
        /// </summary>
        public  List<ServiceUrl> GetServiceUrl(bool local = true)
        {
            List<ServiceUrl> liste = new List<ServiceUrl>();
            // A null list falls back to an empty array, which covers a missing key as well as
            // LinaConfigOku not having been called.
            foreach (var item in (local ? _servisUrls : _servisUrlsRemote) ?? new string[0])
            {
                var parcalar = item.Split('=');
                var urls = parcalar[1].Split(';');
                int sayac = 0;
                foreach (var url in urls)
                {
                    ServiceUrl _nesne = new ServiceUrl() { UrlAd = sayac == 0 ? parcalar[0] : parcalar[0] + sayac, Url = url };
                    liste.Add(_nesne);
                    sayac += 1;
                }
            }
            return liste;
        }

        #region "Görünüm Özellikleri"
        public string LisansKodu { get => _lisansKodu; set => _lisansKodu = value; }
        public string Host { get => _host; set => _host = value; }
        public string Port { get => _port; set => _port = value; }
        public string ServiceName { get => _serviceName; set => _serviceName = value; }
        public string User { get => _user; set => _user = value; }
        public string Password { get => _password; set => _password = value; }
        public string[] ServisUrls { get => _servisUrls; set => _servisUrls = value; }
        #endregion
    }

}
