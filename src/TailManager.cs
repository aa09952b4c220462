/// <summary>
/// The tail table: each tail's price, in stars, or in coins for the cohorts that have coins.
/// </summary>
public class TailManager : MonoSingleton<TailManager>
{
    private static readonly int[] starPrice = { 0, 50, 100, 200, 300, 500 };
    private static readonly int[] coinPrice = { 0, 100, 200, 400, 600, 1000 };

    public int[] tablePrice = starPrice;

    public void InitTablePriceForCoinMode()
    {
        tablePrice = coinPrice;
    }
}
