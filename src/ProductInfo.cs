/*
 * Plain data holder describing a shop product: its store id, price, coin amount, numeric type,
 * granted items and video watch counts.
 */
using UnityEngine;

public class ProductInfo
{
    public enum ProductType
    {
        BUY_COIN,
		WATCH_VIDEO,
		POWER,
		BULLET,
		SHOW_HIDDEN_BLOCK,

		REMOVE_ADS,
		REMOVE_ADS_VS_POWER,
		REMOVE_ADS_VS_BULLET,
		REMOVE_ADS_VS_SHOW_HIDDEN_BLOCKS
    }

    public string productId;
    public double price;
	public long coin;
	public int type;
	public int power;
	public int bullet;
	
	public int numVideo;
	public int watchedVideo;
}
