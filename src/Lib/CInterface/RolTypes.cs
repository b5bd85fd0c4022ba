/*
 * Request wrappers for the ISrvRolSV operations, each carrying ServisIstek with a role object, a
 * role id or a set of changes.
 */
using System.Data;
using System.Runtime.Serialization;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;

namespace ValleLio.Lib.CInterface
{
    [DataContract]
    public class RolYetkilerimGType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public RolCL RolBilgisi { get; set; }
    }

    [DataContract]
    public class RolYetkiSecGType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        /// <summary>
        /// Only an int id, where the other two types carry a whole RolCL.
        /// </summary>
        [DataMember] public int RolId { get; set; }
    }

    [DataContract]
    public class RolYetkileriDegisiklikGType
    {
        [DataMember] public ServisIstek Istek { get; set; }
        [DataMember] public RolCL Rol { get; set; }
        [DataMember] public string Sql { get; set; }
        [DataMember] public DataTable DataYetki { get; set; }
    }
}
