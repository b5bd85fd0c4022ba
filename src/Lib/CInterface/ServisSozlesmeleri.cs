/*
 * Declares the WCF service contracts. The host gives each service class one BasicHttpBinding
 * endpoint on the single interface it implements with [ServiceContract], so a class implementing
 * two such interfaces stops startup. Only methods marked [OperationContract] are exposed, named
 * after the method, and parameter names become element names on the wire; renaming either breaks
 * existing clients. DataTable and DataSet results bring the namespace-less schema that the host
 * patches for ?wsdl. Because faults include exception details, an exception thrown by an
 * implementation reaches the client as a fault carrying its message.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.Lib.GalvarexNesne;
using ValleLio.Lib.Vt;

namespace ValleLio.Lib.CInterface
{
    /// <summary>
    /// All seven operations take the same KullaniciDigerYetkiType; which of its members an
    /// operation uses is decided by the implementing class.
    /// </summary>
    [ServiceContract]
    public interface IKullaniciDigerYetkiSV
    {
        [OperationContract] bool KulFirmaYetkiYaz(KullaniciDigerYetkiType pType);
        [OperationContract] DataTable KulFirmaYetkiOku(KullaniciDigerYetkiType pType);
        [OperationContract] DataTable KullanicilariOku(KullaniciDigerYetkiType pType);
        [OperationContract] DataTable FirmaOku(KullaniciDigerYetkiType pType);
        [OperationContract] DataSet DataAktar(KullaniciDigerYetkiType pType);
        [OperationContract] DataTable TabloAktar(KullaniciDigerYetkiType pType);
        [OperationContract] DataTable TabloIsimleriAktar(KullaniciDigerYetkiType pType);
    }

    [ServiceContract]
    public interface IPrmFirmaTanitimiSV
    {
        /// <summary>
        /// KayitYaz returns a string here, where the hesap plani and KDV contracts return long and
        /// bool from their KayitYaz.
        /// </summary>
        [OperationContract] string KayitYaz(PrmFirmaTanitimiType gType);
        [OperationContract] PrmFirmaTanitimiType KayitOku(PrmFirmaTanitimiType gType);
        [OperationContract] PrmFirmaTanitimiType OncekiKayit(PrmFirmaTanitimiType gType);
        [OperationContract] PrmFirmaTanitimiType SonrakiKayit(PrmFirmaTanitimiType gType);
        [OperationContract] PrmFirmaTanitimiType SonKayit(PrmFirmaTanitimiType gType);
        [OperationContract] PrmFirmaTanitimiType IlkKayit(PrmFirmaTanitimiType gType);
        [OperationContract] DataTable AktifListe(PrmFirmaTanitimiType gType);
        [OperationContract] DataTable TumListe(PrmFirmaTanitimiType gType);
        [OperationContract] bool KayitIptal(PrmFirmaTanitimiType pType);
        /// <summary>
        /// Takes PrmHesapPlaniTanitimiType, unlike the rest of this contract. ISrvKullaniciSV
        /// declares the same name with the same parameter and result, and IPrmHesapPlaniTanitimiSV
        /// declares the same name returning DataTable. Operation names need to be unique only
        /// within one contract, so these do not clash.
        /// </summary>
        [OperationContract] DataSet HesapPlaniListesi(PrmHesapPlaniTanitimiType pType);
        [OperationContract] bool FirmadanHesapPlaniolustur(PrmFirmaTanitimiType gType);
        [OperationContract] bool StandartHesapPlaniolustur(PrmFirmaTanitimiType gType);
        [OperationContract] DataTable MuhasebeBeyanSekliListe(PrmFirmaTanitimiType gType);
        [OperationContract] bool HesapPlani_KayitIptal(PrmFirmaTanitimiType pType);
        [OperationContract] DataTable FirmaCariListesi(PrmFirmaTanitimiType gType);
        [OperationContract] string OfisYonetimiMesajKontrol(PrmFirmaTanitimiType gType);
    }

    [ServiceContract]
    public interface IPrmHesapPlaniTanitimiSV
    {
        [OperationContract] long KayitYaz(PrmHesapPlaniTanitimiType pType);
        [OperationContract] PrmHesapPlaniTanitimiType KayitOku(PrmHesapPlaniTanitimiType pType);
        [OperationContract] PrmHesapPlaniTanitimiType HesapPlaniKayitOku(PrmHesapPlaniTanitimiType pType);
        [OperationContract] PrmHesapPlaniTanitimiType KayitOku_HesapFormat(PrmHesapPlaniTanitimiType pType);
        [OperationContract] PrmHesapPlaniTanitimiType IdOku(PrmHesapPlaniTanitimiType pType);
        /// <summary>
        /// OncekiKayit, SonrakiKayit, IlkKayit and SonKayit take and return the same type. The
        /// reply is a new object built from the message, and the caller must read it rather than
        /// the instance it sent.
        /// </summary>
        [OperationContract] PrmHesapPlaniTanitimiType OncekiKayit(PrmHesapPlaniTanitimiType pType);
        [OperationContract] PrmHesapPlaniTanitimiType SonrakiKayit(PrmHesapPlaniTanitimiType pType);
        [OperationContract] PrmHesapPlaniTanitimiType IlkKayit(PrmHesapPlaniTanitimiType pType);
        [OperationContract] PrmHesapPlaniTanitimiType SonKayit(PrmHesapPlaniTanitimiType pType);
        [OperationContract] PrmHesapPlaniTanitimiType KodaGoreOku(PrmHesapPlaniTanitimiType pType);
        [OperationContract] DataSet Liste(PrmHesapPlaniTanitimiType pType);
        [OperationContract] DataTable AktifHesapPlaniListesi(PrmHesapPlaniTanitimiType pType);
        [OperationContract] DataTable DinakimMuavinListe(PrmHesapPlaniTanitimiType pType);
        [OperationContract] bool CokluHesapPlaniSilme(PrmHesapPlaniTanitimiType pType);
        /// <summary>
        /// The only operation in this contract that does not take PrmHesapPlaniTanitimiType.
        /// </summary>
        [OperationContract] DataTable KdvOraniListesi(PrmKdvOraniTanitimiType pType);
        /// <summary>
        /// Returns the whole request type instead of the bool that IPrmFirmaTanitimiSV.KayitIptal
        /// returns.
        /// </summary>
        [OperationContract] PrmHesapPlaniTanitimiType KayitIptal(PrmHesapPlaniTanitimiType pType);
        [OperationContract] DataTable FirmadanFarkliHesapKodlariniGetir(PrmHesapPlaniTanitimiType pType);
        [OperationContract] bool FirmadanFarkliHesapKodlariKayit(PrmHesapPlaniTanitimiType pType);
        [OperationContract] DataTable MuhasebeBeyanSekli_FirmaListesi(PrmHesapPlaniTanitimiType gType);
        [OperationContract] DataTable HesapPlaniListesi(PrmHesapPlaniTanitimiType gType);
    }

    [ServiceContract]
    public interface IPrmKdvOraniTanitimiSV
    {
        [OperationContract] bool KayitYaz(PrmKdvOraniTanitimiType gType);
        [OperationContract] PrmKdvOraniTanitimiType KayitOku(PrmKdvOraniTanitimiType gType);
        [OperationContract] PrmKdvOraniTanitimiType OncekiKayit(PrmKdvOraniTanitimiType gType);
        [OperationContract] PrmKdvOraniTanitimiType SonrakiKayit(PrmKdvOraniTanitimiType gType);
        [OperationContract] PrmKdvOraniTanitimiType SonKayit(PrmKdvOraniTanitimiType gType);
        [OperationContract] PrmKdvOraniTanitimiType IlkKayit(PrmKdvOraniTanitimiType gType);
        [OperationContract] DataTable Liste(PrmKdvOraniTanitimiType gType);
        [OperationContract] PrmKdvOraniTanitimiType Kayit_Sil(PrmKdvOraniTanitimiType gType);
        [OperationContract] bool YoneticiKdvOranlariAktar(PrmKdvOraniTanitimiType pType);
    }

    /// <summary>
    /// Ekle returns a DjaBelgeCL, Guncelle and KayitSil return nothing, and KayitOku returns a
    /// list.
    /// </summary>
    [ServiceContract]
    public interface ISrvDjaGridSV
    {
        [OperationContract] DjaBelgeCL Ekle(DjaBelgeType gType);
        /// <summary>
        /// IsOneWay is not set, so a void operation is still request-reply: the client waits for
        /// the empty reply and receives any fault the implementation raises.
        /// </summary>
        [OperationContract] void Guncelle(DjaBelgeType gType);
        [OperationContract] void KayitSil(DjaBelgeType gType);
        [OperationContract] List<DjaBelgeCL> KayitOku(DjaBelgeType gType);
    }

    [ServiceContract]
    public interface ISrvGenelSV
    {
        /// <summary>
        /// Neither LinaId nor ServisKontrol takes a ServisIstek, so these calls carry no HashCode.
        /// </summary>
        [OperationContract] void LinaId();
        /// <summary>
        /// Takes and returns a Link; WCF does not update the object the caller passed, so the
        /// caller must use the returned one.
        /// </summary>
        [OperationContract] Link LinkUret(Link link);
        [OperationContract] LinaHttpBindingCL LinaBasicHttpBindingBilileri();
        [OperationContract] DorlezaServisCType GetAdress(bool local);
        /// <summary>
        /// The parameters after istek travel as separately named elements, so kullaniciId, nesneTur
        /// and nesneId are part of the wire contract.
        /// </summary>
        [OperationContract] bool LinaYetki(ServisIstek istek, long kullaniciId, int nesneTur, long nesneId);
        [OperationContract] bool KayitButonYetki(ServisIstek istek, long kullaniciId, ButonYetkiTur butonTur, long nesneId);
        [OperationContract] bool ServisKontrol();
        [OperationContract] string ServerPath(ServisIstek istek);
    }

    [ServiceContract]
    public interface ISrvGuncelBilgiSV
    {
        [OperationContract] string CheckModul(CheckModulGType gType);
        [OperationContract] List<GuncelDosyaBilgisiCL> CheckModulList(CheckModulListGType gType);
        [OperationContract] List<GuncelDosyaBilgisiCL> GuncelModulList();
        [OperationContract] DataTable VtGuncelModulList(ServisIstek istek);
        [OperationContract] DataTable VtGuncelModulYaz(ServisIstek istek);
        [OperationContract] void ClientUpdateTimeSet(ServisIstek istek, int zaman);
        [OperationContract] int ClientUpdateTimeGet(ServisIstek istek);
        /// <summary>
        /// Takes CheckModulGType, the same type as CheckModul, but returns a DataSet.
        /// </summary>
        [OperationContract] DataSet VersiyonDestekBilgileri(CheckModulGType pType);
    }

    [ServiceContract]
    public interface ISrvIstemciGuncellemeDosyaSV
    {
        /// <summary>
        /// The reply's stream is read into one byte array while it is written, so the whole file is
        /// held in memory and must fit the binding's limits. GetFileGType carries only ModulAd and
        /// no ServisIstek.
        /// </summary>
        [OperationContract] RemoteFileInfo GetFile(GetFileGType gType);
        [OperationContract] RemoteFileInfo GetOnlyLocalFile(GetFileGType gType);
    }

    [ServiceContract]
    public interface ISrvKullaniciMobilYetkiSV
    {
        /// <summary>
        /// All three take and return ServisKullaniciMobilYetkiType, which has IslemSonuc and
        /// IslemSonucAciklama members next to the data.
        /// </summary>
        [OperationContract] ServisKullaniciMobilYetkiType SabitYukleme(ServisKullaniciMobilYetkiType pType);
        [OperationContract] ServisKullaniciMobilYetkiType KullaniciKayitOku(ServisKullaniciMobilYetkiType pType);
        [OperationContract] ServisKullaniciMobilYetkiType Kayit(ServisKullaniciMobilYetkiType pType);
    }

    [ServiceContract]
    public interface ISrvKullaniciSV
    {
        [OperationContract] KullaniciBilgileriCL KullaniciDogrula(KullaniciBilgileriCL user);
        [OperationContract] KullaniciModulType KullaniciModulleriVs(KullaniciModulType gType);
        [OperationContract] List<KullaniciCL> KullaniciList(ServisIstek servisKontrol);
        [OperationContract] KullaniciYetkilerim KullaniciGetir(KullaniciYetkilerimGType gType);
        [OperationContract] List<FavouritesCL> FavouritesList(ServisIstek istek);
        [OperationContract] void AddFavourites(FavouritesGType gType);
        [OperationContract] void DeleteFavourites(FavouritesGType gType);
        [OperationContract] void UpdateFavourites(FavouritesListGType gType);
        [OperationContract] long KullaniciYetkiYaz(KullaniciYetkileriDegisiklikGType gType);
        [OperationContract] void TemaKaydet(FavouritesGType gType);
        [OperationContract] short TemaCek(ServisIstek servisKontrol);
        [OperationContract] int SifreDegistir(KullaniciISlemleriType gType);
        /// <summary>
        /// resim travels as base64 text, and the binding's MaxReceivedMessageSize of int.MaxValue
        /// limits the encoded message, not the raw bytes.
        /// </summary>
        [OperationContract] int ResimYukle(ServisIstek link, byte[] resim);
        [OperationContract] byte[] ResimCek(ServisIstek link);
        [OperationContract] DataSet HesapPlaniListesi(PrmHesapPlaniTanitimiType pType);
        [OperationContract] DataSet DilDestegi(KullaniciISlemleriType pType);
    }

    [ServiceContract]
    public interface ISrvKurulumSV
    {
        /// <summary>
        /// Takes the module list and kurumKod directly, with no ServisIstek.
        /// </summary>
        [OperationContract] string VtGuncelle(List<string> moduller, string kurumKod);
        [OperationContract] List<string> GuncellenecekModulListesi(ServisIstek servisKontrol);
    }

    [ServiceContract]
    public interface ISrvMusteriSV
    {
        [OperationContract] DataTable MusteriHesapHareketleri(MusteriType gType);
        [OperationContract] string OdemeNumarasiUret(MusteriType gType);
    }

    [ServiceContract]
    public interface ISrvRaporSV
    {
        [OperationContract] DataSet KullaniciLog(RaporType gType);
        [OperationContract] DataSet KullaniciLogHareket(RaporType gType);
    }

    [ServiceContract]
    public interface ISrvRolSV
    {
        [OperationContract] List<RolCL> Roller(ServisIstek servisKontrol);
        [OperationContract] RolYetkilerimCL RolGetir(RolYetkilerimGType gType);
        [OperationContract] List<RolYetkiSecCL> YetkiSecimListesi(RolYetkiSecGType gType);
        [OperationContract] int RolYetkiYaz(RolYetkileriDegisiklikGType gType);
        [OperationContract] void YetkiSil(RolYetkilerimGType gType);
    }

    [ServiceContract]
    public interface ISrvStartSV
    {
        /// <summary>
        /// StartType carries only KurumKod, so this call has no user or hash data.
        /// </summary>
        [OperationContract] DataTable ModulKontrol(StartType gType);
    }

    [ServiceContract]
    public interface ISrvVeriTabaniKontrolSV
    {
        [OperationContract] DataTable GetUserObjects(ServisIstek Istek, VtObjeTur ty);
        /// <summary>
        /// Takes no arguments and returns nothing, but as a request-reply call it still reports
        /// failures as a fault.
        /// </summary>
        [OperationContract] void VtKarsilastir();
    }

    [ServiceContract]
    public interface ISrvVeriTabaniSV
    {
        [OperationContract] string VtOlustur(VtOlusturGType gtype);
    }
}
