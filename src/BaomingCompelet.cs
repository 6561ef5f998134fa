/// <summary>
/// Plain data holder whose constructor copies eight values (a return code, a type byte, two match
/// numbers, two further indexes, a case id and an error id) straight into public fields, with no
/// checks or derived state.
/// </summary>
public class BaomingCompelet
{
    public int ret;
    public byte type;
    public int match_id;
    public int match_index;
    public int U_Bs_index;
    public int U_Bs_R_index;
    public int bmcaseid;
    public int errid;

    public BaomingCompelet(int ret, byte type, int match_id, int match_index, int U_Bs_index, int U_Bs_R_index, int bmcaseid, int errid)
    {
        this.ret = ret;
        this.type = type;
        this.match_id = match_id;
        this.match_index = match_index;
        this.U_Bs_index = U_Bs_index;
        this.U_Bs_R_index = U_Bs_R_index;
        this.bmcaseid = bmcaseid;
        this.errid = errid;
    }
}
