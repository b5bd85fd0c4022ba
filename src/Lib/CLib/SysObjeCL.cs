using System.Collections.Generic;

namespace ValleLio.Lib.CLib
{
    /// <summary>Modül dll'lerinin dışında istemciye güncellemede gönderilen sistem dosyaları (Tip 1: tr\ kaynak dosyası)</summary>
    public class SysObjeCL
    {
        public static List<SysObjeTip> SysModuList { get; } = new List<SysObjeTip>();

        public class SysObjeTip
        {
            public string Ad { get; set; }
            public int Tip { get; set; }
        }
    }
}
