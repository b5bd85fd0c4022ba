/*
 * Declares three records for a DataContract serializer, each pairing its own fields with a result
 * text, SonucAciklama. The ids (ServisKullaniciId, MobMenuId, MenuId, ParentId) are longs, while
 * the menu ordering and type fields and the Durum and Yetki values are ints.
 */
using System.Runtime.Serialization;

namespace ValleLio.Lib.CLib
{
    /// <summary>SERVISKULLANICIMOBIL kaydı</summary>
    [DataContract]
    public class KullaniciMobilCL
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public long ServisKullaniciId { get; set; }
        /// <summary>
        /// The "" initializer applies only to objects built in code. The DataContract serializer
        /// creates objects without running it, so a message that omits this member gives null.
        /// </summary>
        [DataMember] public string SonucAciklama { get; set; } = "";
    }

    /// <summary>SERVISKULLANICIMOBILMENU kaydı</summary>
    [DataContract]
    public class KullaniciMobilMenuCL
    {
        [DataMember] public long MenuId { get; set; }
        [DataMember] public long ParentId { get; set; }
        [DataMember] public int ModulId { get; set; }
        [DataMember] public int ModulTipi { get; set; }
        [DataMember] public int MenuSira { get; set; }
        [DataMember] public string MenuAdi { get; set; }
        [DataMember] public string MenuPageAdi { get; set; }
        [DataMember] public int MenuTipi { get; set; }
        [DataMember] public string SonucAciklama { get; set; } = "";
    }

    /// <summary>SERVISKULLANICIMOBILYETKI kaydı</summary>
    [DataContract]
    public class KullaniciMobilYetkiCL
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public long ServisKullaniciId { get; set; }
        [DataMember] public long MobMenuId { get; set; }
        [DataMember] public int Durum { get; set; }
        [DataMember] public int Yetki { get; set; }
        [DataMember] public string SonucAciklama { get; set; } = "";
    }
}
