/*
 * Declares user messages for a DataContract serializer: a flat record of user, institution and
 * machine details (KullaniciBilgileriCL), a user record with upper-case fields and short flags
 * (KullaniciCL), its rights rows, and small records for favourites and other rights.
 * KullaniciYetkilerim combines one KullaniciCL with its KullaniciYetki rows and the
 * ServisKullaniciIzinAdresCL rows that KullaniciBilgileriCL also carries in IzinAdresList. Each
 * class is serialized only through its DataMember properties, each under its own name, so renaming
 * one changes the message on both ends. None of the classes holds logic or initializes its lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValleLio.Lib.CLib
{
    /// <summary>
    /// Mixes int and bool flags: ProgramiKaydaKilitle, OtomatikOdeme and FirmaListesindeTamYetkili
    /// are ints, while Kilitli and MihsapEntegrasyonuVar are bools, so the first group crosses as
    /// numbers and the second as true or false.
    /// </summary>
    [DataContract]
    public class KullaniciBilgileriCL
    {
        [DataMember] public long KullaniciId { get; set; }
        [DataMember] public int HataTipi { get; set; }
        [DataMember] public long KurumID { get; set; }
        [DataMember] public string KurumKod { get; set; }
        [DataMember] public int ProgramiKaydaKilitle { get; set; }
        [DataMember] public int OtomatikOdeme { get; set; }
        [DataMember] public long BayiID { get; set; }
        [DataMember] public string MusteriAdi { get; set; }
        [DataMember] public int TolereAy { get; set; }
        [DataMember] public string KullaniciKod { get; set; }
        [DataMember] public string KullaniciAd { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public bool Kilitli { get; set; }
        [DataMember] public string XPassword { get; set; }
        [DataMember] public int FirmaListesindeTamYetkili { get; set; }
        [DataMember] public long CalisilanFirmaId { get; set; }
        /// <summary>
        /// The three DateTime? members stay null when not set, and the serializer writes that null
        /// rather than a default date.
        /// </summary>
        [DataMember] public DateTime? ProgramSonKullanmaTarihi { get; set; }
        [DataMember] public DateTime? MinimumVadeTarihi { get; set; }
        [DataMember] public bool MihsapEntegrasyonuVar { get; set; }
        [DataMember] public DateTime? Tarih { get; set; }
        [DataMember] public string Saat { get; set; }
        [DataMember] public string BilgisayarAdi { get; set; }
        [DataMember] public string IcIpAdresi { get; set; }
        [DataMember] public string DisIpAdresi { get; set; }
        [DataMember] public string MacAdresi { get; set; }
        [DataMember] public string CpuID { get; set; }
        /// <summary>
        /// This list is not initialized, so it is null on a new object. It is also null after
        /// deserialization when the message omits it, because the serializer runs no constructor,
        /// so code that reads it can meet null as well as an empty list.
        /// </summary>
        [DataMember] public List<ServisKullaniciIzinAdresCL> IzinAdresList { get; set; }
    }

    [DataContract]
    public class KullaniciCL
    {
        [DataMember] public long ID { get; set; }
        [DataMember] public string KODU { get; set; }
        [DataMember] public string ADI { get; set; }
        /// <summary>
        /// KILITLI is a short here, unlike the bool Kilitli of KullaniciBilgileriCL, so copying
        /// between the two classes needs a conversion.
        /// </summary>
        [DataMember] public short KILITLI { get; set; }
        [DataMember] public string SIFRE { get; set; }
        [DataMember] public DateTime? BSLTARIH { get; set; }
        [DataMember] public DateTime? BTSTARIH { get; set; }
        [DataMember] public long ILKKAYITKULLANICIID { get; set; }
        [DataMember] public DateTime? ILKKAYITTARIHI { get; set; }
        [DataMember] public long SONKAYITKULLANICIID { get; set; }
        [DataMember] public DateTime? SONKAYITTARIHI { get; set; }
        [DataMember] public long SICILID { get; set; }
        [DataMember] public DateTime? SIFREGECERLILIKTARIH { get; set; }
        [DataMember] public DateTime? KILITTARIH { get; set; }
        [DataMember] public DateTime? SONSIFREGUNCELLEMETARIH { get; set; }
        [DataMember] public short GIRISTESIFREGUNCELLE { get; set; }
        [DataMember] public short SIFREHERZAMANGECERLI { get; set; }
        [DataMember] public short SIFREDEGISTIREMEZ { get; set; }
        [DataMember] public short TEKGIRISLIKKULLANICI { get; set; }
        [DataMember] public short SISTEMYETKISI { get; set; }
        [DataMember] public short PROGRAMYETKISI { get; set; }
        [DataMember] public byte[] RESIM { get; set; }
        [DataMember] public short DORLEZATEMA { get; set; }
        [DataMember] public long LINKID { get; set; }
        [DataMember] public string MACID { get; set; }
        [DataMember] public int FirmaListesindeTamYetkili { get; set; }
        [DataMember] public int MobildeTamYetkili { get; set; }
        [DataMember] public bool KayitVarmi { get; set; }
    }

    [DataContract]
    public class KullaniciYetki
    {
        [DataMember] public long ID { get; set; }
        [DataMember] public int KULLANICIID { get; set; }
        [DataMember] public int TURID { get; set; }
        [DataMember] public long YETKIID { get; set; }
        /// <summary>
        /// Both values are nullable, so a row can carry no value at all, which is distinct from 0.
        /// Their names match the YETKI and YETKI1 that ButonYetkiTur chooses between.
        /// </summary>
        [DataMember] public short? YETKI { get; set; }
        [DataMember] public short? YETKI1 { get; set; }
        [DataMember] public string FULLAD { get; set; }
    }

    /// <summary>
    /// Combines one user with its rights rows and its address rows. Both lists stay null unless the
    /// sender fills them.
    /// </summary>
    [DataContract]
    public class KullaniciYetkilerim
    {
        [DataMember] public KullaniciCL Kullanici { get; set; }
        [DataMember] public List<KullaniciYetki> KullaniciYetki { get; set; }
        [DataMember] public List<ServisKullaniciIzinAdresCL> IzinAdreses { get; set; }
    }

    /// <summary>
    /// Used by both KullaniciBilgileriCL.IzinAdresList and KullaniciYetkilerim.IzinAdreses, so a
    /// change here changes both messages.
    /// </summary>
    [DataContract]
    public class ServisKullaniciIzinAdresCL
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public long KullaniciId { get; set; }
        [DataMember] public short TurId { get; set; }
        [DataMember] public bool Izin { get; set; }
        [DataMember] public string Adres { get; set; }
        [DataMember] public int Islem { get; set; }
    }

    [DataContract]
    public class FavouritesCL
    {
        [DataMember] public long FormId { get; set; }
        [DataMember] public string ModulAd { get; set; }
        [DataMember] public string FormAd { get; set; }
        [DataMember] public string FormAciklama { get; set; }
        /// <summary>
        /// A plain int, whereas GalvarexNesneCL types its TurDetayKod as FormTipi. The values 1 and
        /// 2 are those of FormTipi.Genel and FormTipi.GalvarexVtOlustur.
        /// </summary>
        [DataMember] public int TurDetayKod { get; set; }
    }

    [DataContract]
    public class KullaniciDigerYetkiCL
    {
        [DataMember] public long FirmaID { get; set; }
        [DataMember] public int Yetki { get; set; }
        [DataMember] public int Tip { get; set; }
        [DataMember] public long KullaniciID { get; set; }
        [DataMember] public int TamYetki { get; set; }
        [DataMember] public int IslemYili { get; set; }
        [DataMember] public string TabloAdi { get; set; }
    }
}
