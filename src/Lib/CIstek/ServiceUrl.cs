using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValleLio.Lib.CIstek
{
    /// <summary>Servis adresi (UrlAd = Url); ServiceUrls ile adres listesini taşır</summary>
    [DataContract]
    public class ServiceUrl
    {
        [DataMember] public string UrlAd { get; set; }
        [DataMember] public string Url { get; set; }
        [DataMember] public List<ServiceUrl> ServiceUrls { get; set; }
    }
}
