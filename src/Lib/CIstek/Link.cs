/*
 * Holds a session link record as a DataContract; LinkUret takes one and returns one. LinkNo,
 * KullaniciId, MacId, KurumKod and SistemTarih match ServisIstek members by name and type. The two
 * nullable dates travel as nil elements when null.
 */
using System;
using System.Runtime.Serialization;

namespace ValleLio.Lib.CIstek
{
    /// <summary>SERVISLINK kaydı: kullanıcının oturum bağlantısı</summary>
    [DataContract]
    public class Link
    {
        [DataMember] public long LinkNo { get; set; }
        [DataMember] public long KullaniciId { get; set; }
        [DataMember] public DateTime? Tarih { get; set; }
        [DataMember] public string IpNo { get; set; }
        [DataMember] public string MacId { get; set; }
        [DataMember] public string KurumKod { get; set; }
        [DataMember] public string KullaniciAdi { get; set; }
        [DataMember] public string KullaniciKodu { get; set; }
        [DataMember] public string KullaniciSifre { get; set; }
        [DataMember] public DateTime? SistemTarih { get; set; }
        [DataMember] public short YetkiOnbellek { get; set; }
        [DataMember] public TimeSpan YetkiOnbellekSuresi { get; set; }
        [DataMember] public bool KullaniciProgramYetkisi { get; set; }
    }
}
