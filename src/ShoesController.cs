/*
 * Keeps every shoe created through the ClassManager pool and treats the latest as current. Update,
 * stage changes, steps, resets and colour picks are forwarded to the current shoe and ignored when
 * there is none; in that case GetShoesOperationType reports none.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShoesController : Singleton<ShoesController>
{
	/// <summary>
	/// A new shoe becomes current without releasing the previous one, which stays in shoesList and
	/// is released only by Release.
	/// </summary>
	public void CreateShoes(GameObject shoesObject, Transform doubleParent, int id)
	{
		Shoes shoes = Singleton<ClassManager>.Instance.CreateScript<Shoes>();
		shoes.Init(shoesObject, doubleParent, id);
		this.shoesList.Add(shoes);
		this.currentShoes = shoes;
	}

	public void Update()
	{
		if (this.currentShoes == null)
		{
			return;
		}
		this.currentShoes.Update();
	}

	public void SetShoesType(ShoesOperationType type)
	{
		if (this.currentShoes == null)
		{
			return;
		}
		this.currentShoes.SetShoesOperationType(type);
	}

	public void NextStep()
	{
		if (this.currentShoes == null)
		{
			return;
		}
		this.currentShoes.NextStep();
	}

	public void ResetShoesColor()
	{
		if (this.currentShoes == null)
		{
			return;
		}
		this.currentShoes.ResetColor();
	}

	public void ResetShoesLaser()
	{
		if (this.currentShoes == null)
		{
			return;
		}
		this.currentShoes.ResetLaser();
	}

	public ShoesOperationType GetShoesOperationType()
	{
		if (this.currentShoes == null)
		{
			return ShoesOperationType.none;
		}
		return this.currentShoes.currentOperationType;
	}

	public void ClearShoes()
	{
		if (this.currentShoes == null)
		{
			return;
		}
		this.shoesList.Remove(this.currentShoes);
		// currentShoes is cleared, so later calls do nothing until a new shoe is created.
		Singleton<ClassManager>.Instance.ReleaseScript<Shoes>(this.currentShoes);
		this.currentShoes = null;
	}

	public void SetShoesColor(Color color)
	{
		if (this.currentShoes == null)
		{
			return;
		}
		this.currentShoes.SetColor(color);
	}

	public void Release()
	{
		// Iterates backwards, then empties the list so no shoe is released twice.
		for (int i = this.shoesList.Count - 1; i >= 0; i--)
		{
			Singleton<ClassManager>.Instance.ReleaseScript<Shoes>(this.shoesList[i]);
		}
		this.shoesList.Clear();
		this.currentShoes = null;
	}

	private List<Shoes> shoesList = new List<Shoes>();

	public Shoes currentShoes;
}
