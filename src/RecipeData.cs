/*
 * A single static Instance holds the current recipe's code, name, types and flag across the
 * program; the strings start empty and the flag starts false.
 */
using UnityEngine;

public class RecipeData {

	public static readonly RecipeData Instance = new RecipeData();



	public bool recipeflg;

	public string recipeCD = string.Empty;
	public string cockingType = string.Empty;
	public string lackType = string.Empty;
	public string recipeName = string.Empty;
	public string recipeType = string.Empty;


}
