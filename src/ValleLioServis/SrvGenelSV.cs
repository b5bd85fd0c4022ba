/*
 * Gathers general service operations: an example id-generating insert, link creation, binding
 * limits read from configuration, service address lookup, permission checks, a liveness probe and
 * update paths. Most methods hand their work to a static or newly created worker and return its
 * result. LinaBasicHttpBindingBilileri and ServerPath instead read appSettings directly on each
 * call. None of these methods runs ServisIstekIslemCI.IstekKontrol, and the permission checks take
 * only KurumKod from the request. The class is a single WCF instance and holds no fields.
 */
using ValleLio.Lib.CIstek;
using Lina.Common;
using ValleLio.WS.Vt;
using ValleLio.Lib.Vt;
using ValleLio.WS.CIslem;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.GalvarexNesne;
using ValleLio.Lib.CLib;
using System.Configuration;
using System;
using System.ServiceModel;
using System.Collections.Generic;

namespace ValleLio.WS.ValleLioServis
{
    /// <summary>
    /// Servis Ýþ Katmaný Genel Ýþlemlerini Class ve Þema Þeklinde Döndürür
    /// </summary>
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.Single)]
    public class SrvGenelSV : ValleLio.Lib.CInterface.ISrvGenelSV
    {
        //API ÜZERÝNDEN LÝNAID´NÝN KULLANILMASI ÖNERÝLMEMEKTEDÝR.
        //VT BÝLGÝLERÝ DIÞARI FAÇALANMIÞ VE LÝNAID METHODUDA OLMAYABÝLÝR. VT TANIMADA HATA OLUÞABÝLÝR.
        // BU METHOD LÝNAID COK HÝZLI BIR SERVÝS OLDUÐUNU ÖRNEKLEMEK ÝÇÝN OLUÞTURULMUÞDUR.
        public void LinaId()
        {

            var retv = new LinaIdReturn();
            // Asks VtIslem.VtLinaId to write a row into SERVISGRUPAD, with key column ID starting
            // from 0 under GalvarexIdIslemTuru.IdArttirKeyYok, AD set to "123" and ACIKLAMA set to
            // "321"; the call's result is not kept.
            VtIslem.VtLinaId("SERVISGRUPAD", new LinaColumn() { ColAd = "ID", ColValue = 0 }, GalvarexIdIslemTuru.IdArttirKeyYok, null,
                                                     new List<LinaColumn>() { new LinaColumn() { ColAd = "AD", ColValue = "123" }, new LinaColumn() { ColAd = "ACIKLAMA", ColValue = "321" } }, "");
        }

        #region Link

        /// <summary>
        /// Servis Hareket Dosyasýný Ýndirebilmek Ýçin Bir Adet Nesne Oluþturur Bu Nesne Hareket Bilgilerini Dosyaya Yazarken ve Solucadan Bilgileri Aldýðýnda Kullanýlýr
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public Link LinkUret(Link link)
        {
            // The incoming Link is replaced by whatever LinaLinkIslemCI.LinkUret returns, so
            // callers must use the returned object.
            link = new LinaLinkIslemCI().LinkUret(link);
            return link;
        }

        #endregion

        #region Policy ve BLokaj Ayarlarý

        /// <summary>
        /// Dosya Ýndirmek için Çok Önemlidir
        /// Wcf Dosya Ýndirirken Http Send Ayarlarý Ýle Ýndirmekte.
        /// </summary>
        /// <returns></returns>
        public LinaHttpBindingCL LinaBasicHttpBindingBilileri()
        {
            // Starts from the defaults of LinaHttpBindingCL; each block below overrides one
            // property only when its appSettings key exists, so a missing key leaves that default
            // in place.
            var bas = new LinaHttpBindingCL();

            if (ConfigurationSettings.AppSettings["MaxBufferPoolSize"] != null)
            {
                // MaxBufferPoolSize and MaxReceivedMessageSize are converted with LinaLong, while
                // MaxBufferSize and all the later limits use LinaInt.
                bas.MaxBufferPoolSize = ObjeDonustur.LinaLong(ConfigurationSettings.AppSettings["MaxBufferPoolSize"]);
            }
            if (ConfigurationSettings.AppSettings["MaxBufferSize"] != null)
            {
                bas.MaxBufferSize = ObjeDonustur.LinaInt(ConfigurationSettings.AppSettings["MaxBufferSize"]);
            }
            if (ConfigurationSettings.AppSettings["MaxReceivedMessageSize"] != null)
            {
                bas.MaxReceivedMessageSize = ObjeDonustur.LinaLong(ConfigurationSettings.AppSettings["MaxReceivedMessageSize"]);
            }
            if (ConfigurationSettings.AppSettings["CloseTimeout"] != null)
            {
                // TimeSpan.Parse expects the constant form, for example "00:10:00" for ten
                // minutes; a value it cannot parse throws and fails the whole call, and the same
                // holds for the other three timeouts.
                bas.CloseTimeout = TimeSpan.Parse(ConfigurationSettings.AppSettings["CloseTimeout"]);
            }
            if (ConfigurationSettings.AppSettings["OpenTimeout"] != null)
            {
                bas.OpenTimeout = TimeSpan.Parse(ConfigurationSettings.AppSettings["OpenTimeout"]);
            }
            if (ConfigurationSettings.AppSettings["ReceiveTimeout"] != null)
            {
                bas.ReceiveTimeout = TimeSpan.Parse(ConfigurationSettings.AppSettings["ReceiveTimeout"]);
            }
            if (ConfigurationSettings.AppSettings["SendTimeout"] != null)
            {
                bas.SendTimeout = TimeSpan.Parse(ConfigurationSettings.AppSettings["SendTimeout"]);
            }




            if (ConfigurationSettings.AppSettings["MaxArrayLength"] != null)
            {
                bas.MaxArrayLength = ObjeDonustur.LinaInt(ConfigurationSettings.AppSettings["MaxArrayLength"]);
            }
            if (ConfigurationSettings.AppSettings["MaxBytesPerRead"] != null)
            {
                bas.MaxBytesPerRead = ObjeDonustur.LinaInt(ConfigurationSettings.AppSettings["MaxBytesPerRead"]);
            }
            if (ConfigurationSettings.AppSettings["MaxDepth"] != null)
            {
                bas.MaxDepth = ObjeDonustur.LinaInt(ConfigurationSettings.AppSettings["MaxDepth"]);
            }
            if (ConfigurationSettings.AppSettings["MaxStringContentLength"] != null)
            {
                bas.MaxStringContentLength =
                    ObjeDonustur.LinaInt(ConfigurationSettings.AppSettings["MaxStringContentLength"]);
            }
            if (ConfigurationSettings.AppSettings["MaxNameTableCharCount"] != null)
            {
                bas.MaxNameTableCharCount =
                    ObjeDonustur.LinaInt(ConfigurationSettings.AppSettings["MaxNameTableCharCount"]);
            }

            return bas;
        }

        #endregion

        #region ServisAdress
        public DorlezaServisCType GetAdress(bool local)
        {
            var tip = new DorlezaServisCType();
            var type = new ServiceUrl();

            // true picks CommonCI.ServisAdresleri and false picks CommonCI.ServisAdresleriRemote;
            // the chosen list is wrapped in a ServiceUrl and set as Url.
            var ss = local ? CommonCI.ServisAdresleri : CommonCI.ServisAdresleriRemote;

            type.ServiceUrls = ss;
            tip.Url = type;
            // The licence code is not returned as is: it passes through LinaCommon.Sifrele with a
            // fixed key string, and the result is sent as LisansNo.
            tip.LisansNo = Lina.Common.LinaCommon.Sifrele(CommonCI.LisansKodu, "<ENCRYPTION_KEY_PLACEHOLDER>"); 


            return tip;
        }
        #endregion


        #region Yetki Contollerý

        public bool LinaYetki(ServisIstek istek, long kullaniciId, int nesneTur, long nesneId)
        {
            // The user checked is the kullaniciId argument, not istek.KullaniciId; only
            // istek.KurumKod comes from the request, and the answer comes from
            // YetkiIslemCI.GalvarexYetki for the given object type and id.
            return YetkiIslemCI.GalvarexYetki(kullaniciId, nesneTur, nesneId, istek.KurumKod);
        }
        public bool KayitButonYetki(ServisIstek istek, long kullaniciId, ButonYetkiTur butonTur, long nesneId)
        {
            // Same pattern, but for a single button kind on the given object.
            return YetkiIslemCI.KayitButonYetki(kullaniciId, butonTur, nesneId, istek.KurumKod);
        }

        #endregion

        /// <summary>
        /// Servis Kontrolü Yapýlýr Servise Baðlandýðýnda Hata Oluþmadýysa True Dönderilir
        /// </summary>
        /// <returns></returns>
        public bool ServisKontrol()
        {
            // Nothing is checked here and the result is always true, so a connection problem shows
            // up as a failed call rather than a false result.
            return true;
        }

        #region WCF Indirme
        /// <summary>
        /// Dll Içerisinde Yüklenecek Controller Yolu
        /// </summary>
        /// <param name="istek"></param>
        /// <returns></returns>
        public string ServerPath(ServisIstek istek)
        {
            //IIS Alamdýgýmýz IP
            //  1. Deðer DLL1 Url
            //  2. Deðer DLL2 Url
            string url = "";
            // The result has the form "update;iis": both keys set to A and B give "A;B", only the
            // IIS key gives ";B" with B kept in second position, only the update key gives "A",
            // and neither gives an empty string.
            if (ConfigurationSettings.AppSettings["ServisUpdatePath"] != null)
            {
                url = ConfigurationSettings.AppSettings["ServisUpdatePath"];
            }
            if (ConfigurationSettings.AppSettings["ServisIISPath"] != null)
            {
                url += ";" + ConfigurationSettings.AppSettings["ServisIISPath"];
            }
            return url;
        }
        #endregion
        #region Kilit

        #endregion
    }
}
