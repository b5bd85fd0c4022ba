/*
 * Hands out client update files by module name through ServisUpdateCI, with a single service
 * instance for all calls.
 */
using ValleLio.Lib.CInterface;
using ValleLio.WS.CIslem;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    /// <summary>
    /// There is no request check in these two methods, and gType.ModulAd is passed on as given.
    /// </summary>
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.Single)]
    public class SrvIstemciGuncellemeDosyaSV : ISrvIstemciGuncellemeDosyaSV
    {
        public RemoteFileInfo GetFile(GetFileGType gType)
        {
            return (new ServisUpdateCI()).GetFile(gType.ModulAd);
        }

        public RemoteFileInfo GetOnlyLocalFile(GetFileGType gType)
        {
            return (new ServisUpdateCI()).GetOnlyLocalFile(gType.ModulAd);
        }
    }
}
