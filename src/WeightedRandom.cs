/*
 * Picks a name at random, with a chance proportional to its weight. Entries sit in a list whose
 * total is recomputed on every add or clear. GetRandom draws a number up to that total and
 * subtracts weights in order until the remainder reaches zero or below.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WeightedRandom
{
	public class cElement
	{
		public string name;
		public float value;
	}

	float suma = 0.0f;
	public List<cElement>	wagi = new List<cElement>();
	
	public WeightedRandom()
	{
	}

	public void Clear()
	{
		wagi.Clear();
		UpdateData();
	}

	public	void	AddValue( string _name, float _value )
	{
		cElement wagon = new cElement();
		wagon.name = _name;
		wagon.value = _value;
		wagi.Add( wagon );
		UpdateData();
	}

	void	UpdateData()
	{
		suma = 0.0f;
		for( int i = 0; i != wagi.Count; i++ )
			suma += wagi[i].value;
	}

	public string GetRandom()
	{
		if( wagi.Count == 0 )
			return string.Empty;

		// For weights a=1 and b=3, a draw of 2.5 leaves 1.5 after a and -1.5 after b, so b is
		// returned.
		float rand = UnityEngine.Random.Range( 0.0f, suma );

		for( int i = 0; i != wagi.Count; i++ )
		{
			rand -= wagi[i].value;

			if( rand <= 0.0f )
				return wagi[i].name;
		}

		return string.Empty;
	}
}
