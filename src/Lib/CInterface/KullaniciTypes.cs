/*
 * Request and reply types for the user, permission, favourites and mobile-permission operations,
 * most pairing the caller's ServisIstek with a payload. Each member goes on the wire under its
 * property name, so renaming one changes the message that client and service must agree on. No
 * member sets an Order, so the serializer writes members alphabetically, and moving lines here
 * changes nothing on the wire.
 */
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;

namespace ValleLio.Lib.CInterface
{
    [DataContract]
    public class KullaniciModulType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public int Versiyon { get; set; }
        /// <summary>
        /// Typed object, and the class declares no known types, so only runtime types the
        /// serializer already knows can travel in it; any other type makes writing the message
        /// fail.
        /// </summary>
        [DataMember] public object ParametrikAlan { get; set; }
        [DataMember] public DataTable Table { get; set; }
    }

    [DataContract]
    public class KullaniciISlemleriType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public string YeniSifre { get; set; }
        [DataMember] public string EskiSifre { get; set; }
    }

    [DataContract]
    public class KullaniciYetkilerimGType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public KullaniciCL KullaniciBilgisi { get; set; }
    }

    [DataContract]
    public class KullaniciYetkileriDegisiklikGType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public KullaniciCL Kullanici { get; set; }
        [DataMember] public string Sql { get; set; }
        [DataMember] public List<ServisKullaniciIzinAdresCL> IzinAdreses { get; set; }
        [DataMember] public DataTable DataYetki { get; set; }
    }

    [DataContract]
    public class FavouritesGType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        /// <summary>
        /// TemaKaydet also takes this type, so besides Istek the only value it can receive is this
        /// FormId.
        /// </summary>
        [DataMember] public long FormId { get; set; }
    }

    [DataContract]
    public class FavouritesListGType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public List<long> FormId { get; set; }
    }

    [DataContract]
    public class ServisKullaniciMobilYetkiType
    {
        [DataMember] public ServisIstek ServisKontrol { get; set; }
        /// <summary>
        /// The initializer runs only through the constructor, and the DataContract serializer
        /// builds received objects without calling it. A received instance therefore holds only
        /// what the message carried, and Data is null if the message had none.
        /// </summary>
        [DataMember] public DataSet Data { get; set; } = new DataSet();
        [DataMember] public long KullaniciId { get; set; }
        [DataMember] public KullaniciMobilCL MobKullaniciClib { get; set; }
        [DataMember] public List<KullaniciMobilMenuCL> MobMenuListCLib { get; set; }
        [DataMember] public List<KullaniciMobilYetkiCL> MobYetkiListCLib { get; set; }
        [DataMember] public bool IslemSonuc { get; set; }
        [DataMember] public string IslemSonucAciklama { get; set; }
    }
}
