/// <summary>
/// One product of the pay server, or the order being paid for it.
/// </summary>
public class ChannelOrderInfo
{
	public string OrderID;
	public string OrderGUID;
	public string SerialID;
	public string GoodsName;
	public string GoodsDescrp;
	public string GoodsPrice;
	public float GoodsPriceValue;
	// Units of currency one unit of money buys.
	public int RatioValue;
	public TradingState TradingState;
}
