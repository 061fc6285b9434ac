/// <summary>
/// A row of the ladder ranking. Rows the page adds to fill the list carry the name "??????".
/// </summary>
public class YclsRank : BaseEntity
{
	public string user_name;
	public int ycls_rank;
	public int ycls_sum_star;
	public int ycls_rank_id_0;
	public int ycls_rank_id_1;
	public int ycls_rank_id_2;

	public bool IsUnknown()
	{
		return user_name == "??????";
	}

	public string GetStr_ycls_sum_star()
	{
		return IsUnknown() ? "??????" : ycls_sum_star.ToString();
	}
}
