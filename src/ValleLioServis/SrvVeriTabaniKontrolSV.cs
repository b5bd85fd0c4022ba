/*
 * Exposes database schema inspection over WCF through a single shared instance with no fields.
 * GetUserObjects validates the request and lists objects of the requested type. VtKarsilastir
 * takes no request and runs no validation. It first creates the objects described by
 * VtServisLinaNesne, then compares tables and sequences.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.Lib.Vt;
using ValleLio.WS.CIslem;
using ValleLio.WS.CVt;
using ValleLio.WS.Vt;

namespace ValleLio.WS.ValleLioServis
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SrvVeriTabaniKontrolSV : ISrvVeriTabaniKontrolSV
    {
        public DataTable GetUserObjects(ServisIstek Istek, VtObjeTur ty)
        {
            ServisIstekIslemCI.IstekKontrol(Istek);
            // Istek is used only for validation. The object type alone decides what is listed.
            return VeriTabaniKontrolCI.GetUserObjects(ty);


        }
        public void VtKarsilastir()
        {
            // Object creation comes first, so the comparison on the next line already sees those
            // objects.
            new VtIslem().VtObjeOlustur(new VtServisLinaNesne().LinaVtObje(), "");
            new VeriTabaniKontrolCI().VtKarsilastir(new List<VtObjeTur> { VtObjeTur.Table, VtObjeTur.Sequance });
        }
    }
}
