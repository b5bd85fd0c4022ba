using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace ValleLio.Lib.CIstek
{
    /// <summary>
    /// Her servis isteğiyle gelen bilgiler. İstemci KurumLisans'ı kendi lisans numarasıyla doldurup GetDestekHashCode()
    /// çağırır; servis aynı hesabı kendi lisans numarasıyla yapıp karşılaştırır (KurumLisans gönderilmez).
    /// </summary>
    [DataContract]
    public class ServisIstek
    {
        [DataMember] public string KurumKod { get; set; }
        [DataMember] public long KullaniciId { get; set; }
        [DataMember] public string KullaniciKod { get; set; }
        [DataMember] public long LinkNo { get; set; }
        [DataMember] public long LinaNesneId { get; set; }
        [DataMember] public string MacId { get; set; }
        [DataMember] public DateTime? SistemTarih { get; set; }
        [DataMember] public string HashCode { get; set; }
        public string KurumLisans { get; set; }

        /// <summary>HashCode: alanların SHA-256 özeti (büyük harf hex); her alan uzunluğuyla yazılır, farklı alanlar aynı metni vermez.</summary>
        public void GetDestekHashCode()
        {
            var sb = new StringBuilder();
            foreach (string alan in new[]
                     {
                         KurumKod, KullaniciId.ToString(CultureInfo.InvariantCulture), KullaniciKod,
                         LinkNo.ToString(CultureInfo.InvariantCulture), LinaNesneId.ToString(CultureInfo.InvariantCulture), MacId,
                         SistemTarih.HasValue ? (SistemTarih.Value.Kind == DateTimeKind.Local ? SistemTarih.Value.ToUniversalTime() : SistemTarih.Value).ToString("o", CultureInfo.InvariantCulture) : null,
                         KurumLisans
                     })
            {
                sb.Append(alan == null ? "-" : alan.Length + ":" + alan).Append('|');
            }
            using (var sha = SHA256.Create())
            {
                byte[] ozet = sha.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
                HashCode = BitConverter.ToString(ozet).Replace("-", "");
            }
        }
    }
}
