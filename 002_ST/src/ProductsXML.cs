/*
 * Asset holding the product array that Products loads and indexes by ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductsXML : ScriptableObject
{
	public Product[] List;
}
