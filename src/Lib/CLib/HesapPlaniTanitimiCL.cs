/*
 * Holds one hesap plani record as a DataContract. It keeps the code both as the HesapKodu string
 * and as AnaHesapKodu plus DetayKodu1 to DetayKodu4 ints, each with a matching name field.
 * HesapPlaniParcalaCL repeats only those five ints. Nothing here keeps the string and the parts in
 * step, so whoever changes one must also update the other.
 */
using System.Runtime.Serialization;

namespace ValleLio.Lib.CLib
{
    [DataContract]
    public class HesapPlaniTanitimiCL
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public long FirmaId { get; set; }
        [DataMember] public int IslemYili { get; set; }
        [DataMember] public string HesapKodu { get; set; }
        [DataMember] public string HesapAdi { get; set; }
        [DataMember] public string BeyannameAdi { get; set; }
        [DataMember] public int IslemKodu { get; set; }
        [DataMember] public int SeviyeKodu { get; set; }
        [DataMember] public string KdvHesapKodu { get; set; }
        [DataMember] public long KdvHesapKoduID { get; set; }
        /// <summary>
        /// Decimal members travel as xs:decimal, so digits are kept exactly: 18.5 stays 18.5 rather
        /// than becoming a binary fraction.
        /// </summary>
        [DataMember] public decimal KdvOrani { get; set; }
        [DataMember] public int BorcAlacak { get; set; }
        [DataMember] public int KdvHesaplamadaOzelDurum { get; set; }
        [DataMember] public int IsletmeHesapTipi { get; set; }
        [DataMember] public int IsletmeHesapOzetiGrubu { get; set; }
        [DataMember] public string HesapFormat { get; set; }
        [DataMember] public string ParaCinsi { get; set; }
        [DataMember] public int BeyannamedeGosterme { get; set; }
        [DataMember] public int HesapTuru { get; set; }
        [DataMember] public int AnaHesapKodu { get; set; }
        [DataMember] public int DetayKodu1 { get; set; }
        [DataMember] public int DetayKodu2 { get; set; }
        [DataMember] public int DetayKodu3 { get; set; }
        [DataMember] public int DetayKodu4 { get; set; }
        [DataMember] public decimal ToplamBorc { get; set; }
        [DataMember] public decimal ToplamAlacak { get; set; }
        /// <summary>
        /// FisHareketGormus, KayitVar and AltKayitVar arrive false when unset, so a false value
        /// cannot be told apart from a missing one.
        /// </summary>
        [DataMember] public bool FisHareketGormus { get; set; }
        [DataMember] public bool KayitVar { get; set; }
        [DataMember] public bool AltKayitVar { get; set; }
        [DataMember] public int SonDetayHesapKodu { get; set; }
        [DataMember] public int IptalBasariliBasarisiz { get; set; }
        [DataMember] public int MuhasebeBeyanSekli { get; set; }
        [DataMember] public string AnaHesapAdi { get; set; }
        [DataMember] public string DetayAdi1 { get; set; }
        [DataMember] public string DetayAdi2 { get; set; }
        [DataMember] public string DetayAdi3 { get; set; }
        [DataMember] public string DetayAdi4 { get; set; }
    }

    [DataContract]
    public class HesapPlaniParcalaCL
    {
        /// <summary>
        /// As ints these parts drop leading zeros: "05" and "5" both arrive as 5.
        /// </summary>
        [DataMember] public int AnaHesapKodu { get; set; }
        [DataMember] public int DetayKodu1 { get; set; }
        [DataMember] public int DetayKodu2 { get; set; }
        [DataMember] public int DetayKodu3 { get; set; }
        [DataMember] public int DetayKodu4 { get; set; }
    }
}
