/*
 * Request types for the remaining contracts, plus RemoteFileInfo, which turns a Stream into a
 * serializable byte array for file transfers.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;

namespace ValleLio.Lib.CInterface
{
    [DataContract]
    public class DjaBelgeType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public DjaBelgeCL Belge { get; set; }
    }

    [DataContract]
    public class RaporType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public RaporCL Rapor { get; set; }
    }

    /// <summary>
    /// Musteri and MusteriListesi are typed object. List&lt;string&gt; is declared known so it can
    /// travel in either, and any other runtime type the serializer does not know makes writing the
    /// message fail.
    /// </summary>
    [DataContract]
    [KnownType(typeof(List<string>))]
    public class MusteriType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public object Musteri { get; set; }
        [DataMember] public object MusteriListesi { get; set; }
    }

    [DataContract]
    public class CheckModulGType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public string ModulAd { get; set; }
        [DataMember] public int IslemYili { get; set; }
    }

    [DataContract]
    public class GetFileGType
    {
        [DataMember] public string ModulAd { get; set; }
    }

    /// <summary>
    /// Has no members: it serializes as an empty element and only gives CheckModulList a typed
    /// parameter.
    /// </summary>
    [DataContract]
    public class CheckModulListGType
    {
    }

    [DataContract]
    public class StartType
    {
        [DataMember] public string KurumKod { get; set; }
    }

    [DataContract]
    public class VtOlusturGType
    {
        [DataMember] public ServisIstek Istek { get; set; }
    }

    [DataContract]
    public class DorlezaServisCType
    {
        [DataMember] public ServiceUrl Url { get; set; }
        [DataMember] public string LisansNo { get; set; }
    }

    /// <summary>
    /// Güncelleme dosyası. FileByteStream'e verilen akış mesajda FileByteStream adıyla byte[] olarak gider
    /// (okunur ve kapatılır); karşı tarafta yine FileByteStream'den (MemoryStream) okunur.
    /// </summary>
    [DataContract]
    public class RemoteFileInfo
    {
        [DataMember] public string Hata { get; set; }
        /// <summary>
        /// Not computed from the stream; it carries whatever the sender set.
        /// </summary>
        [DataMember] public long Length { get; set; }
        /// <summary>
        /// Not a DataMember, so it reaches the wire only through Icerik below.
        /// </summary>
        public Stream FileByteStream { get; set; }

        [DataMember(Name = "FileByteStream")]
        private byte[] Icerik
        {
            get
            {
                if (FileByteStream == null) return null;
                // A stream that is not a MemoryStream is copied once, disposed and replaced by the
                // copy. A second call of the getter then returns the same bytes instead of reading
                // an exhausted stream.
                if (!(FileByteStream is MemoryStream ms))
                {
                    ms = new MemoryStream();
                    using (FileByteStream) FileByteStream.CopyTo(ms);
                    FileByteStream = ms;
                }
                // ToArray returns the whole buffer regardless of Position, so a MemoryStream
                // already read to its end still sends all its content.
                return ms.ToArray();
            }
            set { FileByteStream = value == null ? null : new MemoryStream(value); }
        }
    }
}
