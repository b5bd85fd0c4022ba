/*
 * Forwards a start-up module check straight to a new StartCI, without calling IstekKontrol and
 * without a ServiceBehavior attribute.
 */
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.WS.CIslem;
using System.Data;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    public class SrvStartSV : ISrvStartSV
    {
        public DataTable ModulKontrol(StartType gType)
        {
            return new StartCI().ModulKontrol(gType);


        }

    }
}
