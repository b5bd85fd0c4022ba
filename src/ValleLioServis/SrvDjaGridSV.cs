using ValleLio.Lib.CInterface;
using ValleLio.Lib.CLib;
using ValleLio.WS.CIslem;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    /// <summary>
    /// A single instance serves every call. The class holds no fields, so concurrent calls share no
    /// state here.
    /// </summary>
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.Single)]
    public class SrvDjaGridSV : ISrvDjaGridSV
    {
        /// <summary>
        /// Bir Kayýt Ýçin Detay Satýr Belgelerini Kayýt Eder 
        /// </summary>
        /// <param name="gType"></param>
        /// <returns></returns>
        public DjaBelgeCL Ekle(DjaBelgeType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            // The static DjaGridCI receives the whole gType, Istek included, instead of separate
            // arguments.
            var id = DjaGridCI.Ekle(gType);

            return id;
        }

        /// <summary>
        /// Bir Kayýt Ýçin Detay Satýr Belgelerini Günceller
        /// </summary>
        /// <param name="gType"></param>
        public void Guncelle(DjaBelgeType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            DjaGridCI.Guncelle(gType);
        }

        public void KayitSil(DjaBelgeType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            DjaGridCI.KayitSil(gType);
        }

        /// <summary>
        /// Bir Kayýt Ýçin Detay Satýr Belgelerini Okur 
        /// </summary>
        /// <param name="gType"></param>
        /// <returns></returns>
        public List<DjaBelgeCL> KayitOku(DjaBelgeType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            // Only BelgeId and Tip reach the read. Istek.KurumKod is not passed, unlike the write
            // methods, which hand over all of gType.
            var id = DjaGridCI.KayitOku(gType.Belge.BelgeId, gType.Belge.Tip);

            return id;
        }
    }
}
