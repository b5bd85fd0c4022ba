/*
 * Small DataContracts shared by several contracts: a file record with its bytes, a module name and
 * version pair, a filter with two optional dates and a user id, and a copy of HTTP binding limits.
 */
using System;
using System.Runtime.Serialization;

namespace ValleLio.Lib.CLib
{
    [DataContract]
    public class DjaBelgeCL
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public long BelgeId { get; set; }
        [DataMember] public string Tip { get; set; }
        [DataMember] public string DosyaAdi { get; set; }
        [DataMember] public string Uzanti { get; set; }
        [DataMember] public DateTime? Tarih { get; set; }
        /// <summary>
        /// Sent as base64 inside the message, so the bytes grow by about a third on the wire.
        /// </summary>
        [DataMember] public byte[] Icerik { get; set; }
        [DataMember] public string Aciklama { get; set; }
    }

    [DataContract]
    public class GuncelDosyaBilgisiCL
    {
        [DataMember] public string ModulAd { get; set; }
        /// <summary>
        /// Versiyon is a string, so two versions compare as text unless they are parsed first.
        /// </summary>
        [DataMember] public string Versiyon { get; set; }
    }

    [DataContract]
    public class RaporCL
    {
        [DataMember] public DateTime? BslTarih { get; set; }
        [DataMember] public DateTime? BtsTarih { get; set; }
        [DataMember] public long KullaniciID { get; set; }
    }

    [DataContract]
    public class LinaHttpBindingCL
    {
        /// <summary>
        /// The types follow BasicHttpBinding (long pool and received sizes, int buffer size) and
        /// XmlDictionaryReaderQuotas (int limits), so values copied from a binding fit without
        /// casts.
        /// </summary>
        [DataMember] public long MaxBufferPoolSize { get; set; }
        [DataMember] public int MaxBufferSize { get; set; }
        [DataMember] public long MaxReceivedMessageSize { get; set; }
        [DataMember] public TimeSpan CloseTimeout { get; set; }
        [DataMember] public TimeSpan OpenTimeout { get; set; }
        [DataMember] public TimeSpan ReceiveTimeout { get; set; }
        [DataMember] public TimeSpan SendTimeout { get; set; }
        [DataMember] public int MaxArrayLength { get; set; }
        [DataMember] public int MaxBytesPerRead { get; set; }
        [DataMember] public int MaxDepth { get; set; }
        [DataMember] public int MaxStringContentLength { get; set; }
        [DataMember] public int MaxNameTableCharCount { get; set; }
    }
}
