/*
 * Declares six get/set pairs of IP-address commands: JNEA, JNEK, JNEG, JNWA, JNWK and JNWG. Each
 * get class passes only its name to KCP_IPAddress_Get_BaseCommand. Each set class passes its name
 * plus the address to KCP_IPAddress_Set_BaseCommand. Parsing and parameter rendering therefore
 * live in those two bases. Both classes of a pair share one command name. Adding another address
 * command takes one line per direction.
 */
using System.Net;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    /// <summary>
    /// All twelve classes pass true for answerStartsWithShortCommandName.
    /// </summary>
    public class KCP_JNEA_Get_Command : KCP_IPAddress_Get_BaseCommand { public KCP_JNEA_Get_Command() : base("JNEA", true) { } }
    public class KCP_JNEA_Set_Command : KCP_IPAddress_Set_BaseCommand { public KCP_JNEA_Set_Command(IPAddress ip) : base("JNEA", true, ip) { } }

    public class KCP_JNEK_Get_Command : KCP_IPAddress_Get_BaseCommand { public KCP_JNEK_Get_Command() : base("JNEK", true) { } }
    public class KCP_JNEK_Set_Command : KCP_IPAddress_Set_BaseCommand { public KCP_JNEK_Set_Command(IPAddress ip) : base("JNEK", true, ip) { } }

    public class KCP_JNEG_Get_Command : KCP_IPAddress_Get_BaseCommand { public KCP_JNEG_Get_Command() : base("JNEG", true) { } }
    public class KCP_JNEG_Set_Command : KCP_IPAddress_Set_BaseCommand { public KCP_JNEG_Set_Command(IPAddress ip) : base("JNEG", true, ip) { } }


    public class KCP_JNWA_Get_Command : KCP_IPAddress_Get_BaseCommand { public KCP_JNWA_Get_Command() : base("JNWA", true) { } }
    public class KCP_JNWA_Set_Command : KCP_IPAddress_Set_BaseCommand { public KCP_JNWA_Set_Command(IPAddress ip) : base("JNWA", true, ip) { } }

    public class KCP_JNWK_Get_Command : KCP_IPAddress_Get_BaseCommand { public KCP_JNWK_Get_Command() : base("JNWK", true) { } }
    public class KCP_JNWK_Set_Command : KCP_IPAddress_Set_BaseCommand { public KCP_JNWK_Set_Command(IPAddress ip) : base("JNWK", true, ip) { } }

    public class KCP_JNWG_Get_Command : KCP_IPAddress_Get_BaseCommand { public KCP_JNWG_Get_Command() : base("JNWG", true) { } }
    public class KCP_JNWG_Set_Command : KCP_IPAddress_Set_BaseCommand { public KCP_JNWG_Set_Command(IPAddress ip) : base("JNWG", true, ip) { } }
}
