/*
 * Validates the request, then returns the string that CVt.VtOlustur produces for the request's
 * institution code, through one shared WCF instance.
 */
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CIstek;
using ValleLio.WS.CIslem;
using System;
using System.Linq;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SrvVeriTabaniSV: ISrvVeriTabaniSV
    {
        public string VtOlustur(VtOlusturGType gtype)
        {
            ServisIstekIslemCI.IstekKontrol(gtype.Istek);
            return new CVt.VtOlustur().GetVtOlustur(gtype.Istek.KurumKod);
        }
    }
}
