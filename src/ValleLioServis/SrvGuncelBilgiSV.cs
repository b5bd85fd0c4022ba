/*
 * Exposes update and version queries as a WCF service. InstanceContextMode.Single means one
 * instance serves every call, but the class has no fields, so calls share no state. Each method
 * creates a fresh ServisUpdateCI and forwards to it. CheckModul, CheckModulList, GuncelModulList
 * and VtGuncelModulList do not validate the request. The remaining methods call
 * ServisIstekIslemCI.IstekKontrol before any work.
 */
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.WS.CIslem;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SrvGuncelBilgiSV: ISrvGuncelBilgiSV
    {
        public string CheckModul(CheckModulGType gType)
        {
           string dosyaAd=  new ServisUpdateCI().CheckModul(gType.ModulAd);
            return dosyaAd;
        }

        /// <summary>
        /// The gType argument is ignored. The result is identical to GuncelModulList, because both
        /// pass the fixed flags true, true, false.
        /// </summary>
        public List<GuncelDosyaBilgisiCL> CheckModulList(CheckModulListGType gType)
        {
            

            return new ServisUpdateCI().CheckModulList(true,true,false);
        }
        public List<GuncelDosyaBilgisiCL> GuncelModulList()
        {


            return new ServisUpdateCI().CheckModulList(true,true,false);
        }

        public DataTable VtGuncelModulList(ServisIstek istek)
        {
            return new ServisUpdateCI().VtGuncelModulList(istek.KurumKod);
        }

        public DataTable VtGuncelModulYaz(ServisIstek istek) 
        {
            ServisIstekIslemCI.IstekKontrol(istek);
            return new ServisUpdateCI().VtGuncelModulYaz(istek.KurumKod);
        }

        public void ClientUpdateTimeSet(ServisIstek istek, int zaman)
        {
            ServisIstekIslemCI.IstekKontrol(istek);
            new ServisUpdateCI().ClientUpdateTimeSet(zaman, istek.KurumKod);
        }

        public int ClientUpdateTimeGet(ServisIstek istek)
        {
            ServisIstekIslemCI.IstekKontrol(istek);
            return new ServisUpdateCI().ClientUpdateTimeGet(istek.KurumKod);
        }

        public DataSet VersiyonDestekBilgileri(CheckModulGType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            // The institution code comes from the nested Istek, and the same Istek is what the
            // line above validates.
            return new ServisUpdateCI().VersiyonDestekBilgileri(pType.IslemYili, pType.Istek.KurumKod);
        }
    }
}
