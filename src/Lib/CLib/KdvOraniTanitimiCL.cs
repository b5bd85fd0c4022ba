/*
 * Carries one rate record (Id, Kodu, a decimal KdvOrani, an int Aktif, two texts and two bool
 * flags). Only the members marked DataMember are serialized, each under its own property name.
 */
using System.Runtime.Serialization;

namespace ValleLio.Lib.CLib
{
    [DataContract]
    public class KdvOraniTanitimiCL
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public long Kodu { get; set; }
        [DataMember] public decimal KdvOrani { get; set; }
        [DataMember] public int Aktif { get; set; }
        [DataMember] public string Aciklama191 { get; set; }
        [DataMember] public string Aciklama391 { get; set; }
        [DataMember] public bool KayitVar { get; set; }
        [DataMember] public bool AktarmaIslemiTamam { get; set; }
    }
}
