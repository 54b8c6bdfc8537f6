using UnityEngine;

/// <summary>
/// さまざまな商品を定義するベースとなるクラス
/// </summary>
public class Product : ScriptableObject, ST.IIdentifiable<string>
{
    public string ID;           //!< 識別IＤ
    public ProductType Type;    //!< 商品の分類
    /// <summary>
    /// Count is a stored quantity, such as currency or tickets.
    /// </summary>
    public int Count;           //!< ゲーム内で保管される通貨や交換券など、値が定着する数量。

    /// <summary>消費する商品か</summary>
    public bool IsConsumable;


    /// <summary>
    /// 識別IＤを返します。
    /// </summary>
    public string GetID()
    {
        return ID;
    }

    /// <summary>
    /// 名前を返します。
    /// </summary>
    public string GetName()
    {
        // The name is looked up by ID and is not stored on this asset.
        return Products.GetName( ID );
    }
}
