/*
 * Request wrappers for the definition contracts, each pairing the caller's ServisIstek with one or
 * more records. PrmHesapPlaniTanitimiType is also the argument of
 * ISrvKullaniciSV.HesapPlaniListesi.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;

namespace ValleLio.Lib.CInterface
{
    [DataContract]
    public class PrmFirmaTanitimiType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public FirmaTanitimiCL FirmaTanitimi { get; set; }
    }

    [DataContract]
    public class PrmHesapPlaniTanitimiType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public HesapPlaniTanitimiCL HesapTanitimi { get; set; }
        [DataMember] public FirmaTanitimiCL FirmaTanitimi { get; set; }
        /// <summary>
        /// A list member that the sender leaves unset arrives as null, not as an empty list, so
        /// readers must check for null before iterating.
        /// </summary>
        [DataMember] public List<HesapPlaniTanitimiCL> HesapPlaniListe { get; set; }
    }

    [DataContract]
    public class PrmKdvOraniTanitimiType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public KdvOraniTanitimiCL KdvOraniTanitimi { get; set; }
    }

    [DataContract]
    public class KullaniciDigerYetkiType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public KullaniciDigerYetkiCL DigerYetki { get; set; }
        [DataMember] public List<KullaniciDigerYetkiCL> KullaniciListe { get; set; }
    }
}
