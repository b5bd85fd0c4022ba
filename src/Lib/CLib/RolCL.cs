/*
 * Declares role messages for a DataContract serializer: a role, its rights rows, RolYetkilerimCL
 * pairing the two, and a flat node record (Id, ParentId, TurId, Ad). Only the DataMember
 * properties are serialized, each under its own name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValleLio.Lib.CLib
{
    [DataContract]
    public class RolCL
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Ad { get; set; }
        [DataMember] public string Aciklama { get; set; }
    }

    /// <summary>
    /// Has the same shape as KullaniciYetki, but with GrupId where that class has KULLANICIID and
    /// with Pascal-case names, which are the names the serializer writes.
    /// </summary>
    [DataContract]
    public class RolYetkiCL
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public int GrupId { get; set; }
        [DataMember] public int TurId { get; set; }
        [DataMember] public long YetkiId { get; set; }
        [DataMember] public short? Yetki { get; set; }
        [DataMember] public short? Yetki1 { get; set; }
        [DataMember] public string FullAd { get; set; }
    }

    [DataContract]
    public class RolYetkilerimCL
    {
        [DataMember] public RolCL Rol { get; set; }
        [DataMember] public List<RolYetkiCL> RolYetki { get; set; }
    }

    [DataContract]
    public class RolYetkiSecCL
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public long ParentId { get; set; }
        [DataMember] public int TurId { get; set; }
        [DataMember] public string Ad { get; set; }
    }
}
