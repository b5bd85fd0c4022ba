/*
 * Holds one company record as a flat DataContract, sent inside PrmFirmaTanitimiType and
 * PrmHesapPlaniTanitimiType. Besides descriptive fields it has the KayitVar, FisBasliktaKayitVar
 * and HesapPlanindaKayitVar flags, IslemYili, and id/year pairs. Every member is a value type or a
 * string, so a member the sender leaves unset arrives as 0, false or null. Member names are the
 * wire names, and the serializer orders them alphabetically, so adding or moving a property here
 * changes what both client and service must understand.
 */
using System;
using System.Runtime.Serialization;

namespace ValleLio.Lib.CLib
{
    [DataContract]
    public class FirmaTanitimiCL
    {
        [DataMember] public long Id { get; set; }
        /// <summary>
        /// Kodu, FirmaNosu and Kimlik are long, so leading zeros or non-digit characters cannot be
        /// held. VergiNo and PostaKodu are strings and keep them.
        /// </summary>
        [DataMember] public long Kodu { get; set; }
        [DataMember] public string Adi { get; set; }
        [DataMember] public string FirmaCesit { get; set; }
        [DataMember] public long FirmaNosu { get; set; }
        [DataMember] public string Unvani { get; set; }
        [DataMember] public string VergiDairesi { get; set; }
        [DataMember] public string VergiDairesiKodu { get; set; }
        [DataMember] public string VergiNo { get; set; }
        [DataMember] public long Kimlik { get; set; }
        [DataMember] public string Kaza { get; set; }
        [DataMember] public string Kasaba { get; set; }
        [DataMember] public string Mahalle { get; set; }
        [DataMember] public string PostaKodu { get; set; }
        [DataMember] public string Adres { get; set; }
        [DataMember] public string Telefon1 { get; set; }
        [DataMember] public string Telefon2 { get; set; }
        [DataMember] public string CepTelefon1 { get; set; }
        [DataMember] public string CepTelefon2 { get; set; }
        [DataMember] public string Fax { get; set; }
        [DataMember] public string EPosta { get; set; }
        [DataMember] public string WebAdresi { get; set; }
        [DataMember] public string FaaliyetTipi { get; set; }
        /// <summary>
        /// FisAylikYillik, Iptal, CalisilacakFirma and the other int flags are not bools, and this
        /// class does not restrict them to 0 or 1.
        /// </summary>
        [DataMember] public int FisAylikYillik { get; set; }
        [DataMember] public string YasalMerkezAdresi { get; set; }
        [DataMember] public string IkametgahAdresi { get; set; }
        [DataMember] public string FaaliyetTuru { get; set; }
        [DataMember] public int MuhasebeBeyanSekli { get; set; }
        [DataMember] public int Iptal { get; set; }
        /// <summary>
        /// The only date member; it is nullable, so a missing value travels as nil rather than as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime? KurulusTarihi { get; set; }
        [DataMember] public string MeslekOdasi { get; set; }
        [DataMember] public string MeslekOdasiSicilNo { get; set; }
        [DataMember] public string TemsilciAdi { get; set; }
        [DataMember] public long TemsilciKimlikNo { get; set; }
        [DataMember] public string TemsilciTelefon { get; set; }
        [DataMember] public string TemsilciAdresi { get; set; }
        [DataMember] public string TemsilciFax { get; set; }
        [DataMember] public string TemsilciUnvani { get; set; }
        [DataMember] public int CalisilacakFirma { get; set; }
        [DataMember] public string ParaCinsi { get; set; }
        /// <summary>
        /// These ids are long; an unset one arrives as 0.
        /// </summary>
        [DataMember] public long MuhasebeciFirmaID { get; set; }
        [DataMember] public long FirmaCariID { get; set; }
        [DataMember] public long OnlineFirmaID { get; set; }
        [DataMember] public string OnlineLisansKodu { get; set; }
        [DataMember] public string OnlineMuhLisansKodu { get; set; }
        [DataMember] public string OnlineKullaniciKodu { get; set; }
        [DataMember] public string OnlineSifre { get; set; }
        [DataMember] public int BeyannamesiIsletmeUsulu { get; set; }
        [DataMember] public string Aciklama { get; set; }
        [DataMember] public string DosyaNo { get; set; }
        [DataMember] public int OzelHesapDonemi { get; set; }
        [DataMember] public string ApiKey { get; set; }
        [DataMember] public string ApiKodu { get; set; }
        [DataMember] public bool KayitVar { get; set; }
        [DataMember] public bool FisBasliktaKayitVar { get; set; }
        [DataMember] public bool HesapPlanindaKayitVar { get; set; }
        [DataMember] public int IslemYili { get; set; }
        [DataMember] public long SeciliFirmaID { get; set; }
        [DataMember] public int FirmaListesindeTamYetkili { get; set; }
        /// <summary>
        /// Ids come in pairs with a year: AktarilacakFirmaId with AktarilacakIslemYili, and
        /// YeniFirmaId with YeniFirmaIslemYili. Nothing here checks that both halves of a pair are
        /// set.
        /// </summary>
        [DataMember] public long AktarilacakFirmaId { get; set; }
        [DataMember] public int AktarilacakIslemYili { get; set; }
        [DataMember] public long YeniFirmaId { get; set; }
        [DataMember] public int YeniFirmaIslemYili { get; set; }
        [DataMember] public int Tip { get; set; }
        [DataMember] public int Gider7A { get; set; }
        [DataMember] public int Gider7B { get; set; }
    }
}
