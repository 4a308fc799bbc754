/*
 * Holds a fixed in-memory purchase catalog that the constructor builds once and that is looked up
 * by a three-digit index string. Each Product carries separate Android and iOS names, prices and
 * amounts, so callers pick their platform's fields themselves. ProductManager.Instance creates the
 * shared catalog lazily on first access.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fu
{
	public class ProductManager
	{
		static ProductManager _instance;
		/// <summary>
		/// The constructor is public, so code calling new ProductManager() gets a separate copy
		/// rather than this shared one.
		/// </summary>
		public static ProductManager Instance{
			get
			{
				if(_instance == null){
					_instance = new ProductManager ();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Keyed by Product.Index, so each entry's key and Index are the same string.
		/// </summary>
		Dictionary<string, Product> _products;
		public ProductManager(){
			_products = new Dictionary<string, Product> ();

			// The temp variable is reused, but it gets a fresh instance before each Add so entries
			// share no state. Dictionary.Add throws on a repeated index, so every new index must
			// be unique.
			Product temp;
			temp = new Product ();
			temp.Index = "001";
			temp.Type = ProductType.Diamond;
			temp.AndroidName = "60个钻石";
			temp.AndroidPrice = 6.00f;
			temp.IOSName = "60个钻石";
			temp.IOSPrice = 6.00f;
			temp.AndroidAmount = 60;
			temp.IOSAmount = 60;
			_products.Add (temp.Index, temp);

			temp = new Product ();
			temp.Index = "002";
			temp.Type = ProductType.Diamond;
			temp.AndroidName = "156个钻石";
			temp.AndroidPrice = 15.00f;
			temp.IOSName = "128个钻石";
			temp.IOSPrice = 12.00f;
			temp.AndroidAmount = 156;
			temp.IOSAmount = 128;
			_products.Add (temp.Index, temp);

			temp = new Product ();
			temp.Index = "003";
			temp.Type = ProductType.Diamond;
			temp.AndroidName = "330个钻石";
			temp.AndroidPrice = 30.00f;
			temp.IOSName = "330个钻石";
			temp.IOSPrice = 30.00f;
			_products.Add (temp.Index, temp);

			temp = new Product ();
			temp.Index = "004";
			temp.Type = ProductType.MonthCard;
			temp.AndroidName = "月卡";
			temp.AndroidPrice = 25.00f;
			temp.IOSName = "月卡";
			temp.IOSPrice = 25.00f;
			temp.AndroidAmount = 1;
			temp.IOSAmount = 1;
			_products.Add (temp.Index, temp);

			temp = new Product ();
			temp.Index = "005";
			temp.Type = ProductType.KeyGift;
			temp.AndroidName = "钥匙礼包";
			temp.AndroidPrice = 10.00f;
			temp.IOSName = "钥匙礼包";
			temp.IOSPrice = 8.00f;
			temp.AndroidAmount = 1;
			temp.IOSAmount = 1;
			_products.Add (temp.Index, temp);

			temp = new Product ();
			temp.Index = "006";
			temp.Type = ProductType.BodiGrow;
			temp.AndroidName = "波弟成长";
			temp.AndroidPrice = 20.00f;
			temp.IOSName = "波弟成长";
			temp.IOSPrice = 18.00f;
			temp.AndroidAmount = 1;
			temp.IOSAmount = 1;
			_products.Add (temp.Index, temp);

			temp = new Product ();
			temp.Index = "007";
			temp.Type = ProductType.AddtionFund;
			temp.AndroidName = "加成基金";
			temp.AndroidPrice = 18.00f;
			temp.IOSName = "加成基金";
			temp.IOSPrice = 18.00f;
			temp.AndroidAmount = 1;
			temp.IOSAmount = 1;
			_products.Add (temp.Index, temp);

			temp = new Product ();
			temp.Index = "008";
			temp.AndroidName = "1个钻石 ";
			// Unlike the f-suffixed prices elsewhere, 0.1 here is a double literal assigned
			// straight to the double fields.
			temp.AndroidPrice = 0.1;
			temp.IOSName = "1个钻石";
			temp.IOSPrice = 0.1;
			temp.Type = ProductType.Diamond;
			temp.AndroidAmount = 1;
			temp.IOSAmount = 1;
			_products.Add (temp.Index, temp);

			temp = new Product ();
			temp.Index = "009";
			temp.AndroidName = "10个钻石 ";
			temp.AndroidPrice = 1.0f;
			temp.IOSName = "个钻石";
			temp.IOSPrice = 1.0f;
			temp.Type = ProductType.Diamond;
			temp.AndroidAmount = 10;
			temp.IOSAmount = 10;
			_products.Add (temp.Index, temp);

			temp = new Product ();
			temp.Index = "010";
			temp.AndroidName = "复活礼包 ";
			temp.AndroidPrice = 10.00f;
			temp.IOSName = "复活礼包";
			temp.IOSPrice = 10f;
			temp.Type = ProductType.Diamond;
			temp.AndroidAmount = 1;
			temp.IOSAmount = 1;
			_products.Add (temp.Index, temp);
		}

		/// <summary>
		/// Returns the catalog entry for a known index. An unknown index logs an error and yields a
		/// blank Product with null names, zero prices and amounts and the enum's zero value, never
		/// null.
		/// </summary>
		public Product GetProductWithIndex(string index)
		{
			Product product;
			if(_products.ContainsKey(index)){
				product = _products[index];
			}else{
				Debug.LogError ("No Product With Index : " + index);
				product = new Product ();
			}
			return product;
		}
	}

	/// <summary>
	/// Plain data record with public fields and no validation; the catalog fills it directly.
	/// </summary>
	public class Product
	{
		public string Index;				//索引
		public string AndroidName;			//安卓名字
		public string IOSName;				//ios名字
		public double AndroidPrice;			//安卓价格
		public double IOSPrice;				//ios价格
		public ProductType Type;			//物品类型
		public int AndroidAmount;			//道具数量，-1代表不限制使用次数
		public int IOSAmount;				//道具数量，-1代表不限制使用次数
	}
}
