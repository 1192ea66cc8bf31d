/*
 * Picks ids at random using integer weights. Extract builds a pool that holds each entry prob
 * times and then draws from it uniformly with UnityEngine.Random. ExtractId and the array
 * overloads all route to the list Extract. ProbValue gives an entry's weight divided by the list's
 * total weight.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IdProbability
{
	public string id;
	public int prob;
	
	public IdProbability ( string id, int prob)
	{
		this.id = id;
		this.prob = prob;
	}
}

public static class IdProbabilityExtensions {
	public static List<IdProbability> Extract ( this List<IdProbability> list, int quantity)
	{
		var idProbList = new List<IdProbability>();
		
		for (int i = 0; i < list.Count; i++) {
			// The weight is repeated in the pool. For example, a with 1 and b with 3 give
			// [a,b,b,b], and Random.Range(0,4) excludes 4, so b is chosen 3 times in 4. An entry
			// with prob 0 or below never enters the pool, and a pool with no entries makes the
			// index below throw.
			for (int j = 0; j < list[i].prob; j++) {
				idProbList.Add(list[i]);
			}
		}
		
		var extractedIdList = new List<IdProbability>();
		
		// Draws with replacement, so the same entry can repeat; a quantity of 0 returns an empty
		// list.
		for (int i = 0; i < quantity; i++) {
			extractedIdList.Add(idProbList[Random.Range(0, idProbList.Count)]);
		}
		
		return extractedIdList;
	}
	
	public static IdProbability Extract ( this List<IdProbability> list )
	{
		var idProbList = new List<IdProbability>();
		
		for (int i = 0; i < list.Count; i++) {
			for (int j = 0; j < list[i].prob; j++) {
				idProbList.Add(list[i]);
			}
		}
		
		return idProbList[Random.Range(0, idProbList.Count)];
	}
	
	public static string ExtractId ( this List<IdProbability> list )
	{
		var extracted = list.Extract();
		
		return extracted.id;
	}
	
	public static string ExtractId ( this IdProbability[] list )
	{
		var listOfList = list.ToList();
		
		return listOfList.ExtractId ();
	}
	
	// Nb: Pass in the list from which this element was part, to calculate its probability correctly, not the mere individual list_id
	public static float ProbValue ( this IdProbability idProb, List<IdProbability> list )
	{
		int sum = 0;
		for (int i = 0; i < list.Count; i++) {
			sum += list[i].prob;
		}
		
		// For example, a with 1 and b with 3 give b 3/4 = 0.75. A total weight of 0 gives float
		// division by zero (Infinity or NaN) rather than an exception.
		return (float)idProb.prob / (float)sum;
	}
	
	public static float ProbValue ( this IdProbability idProb, IdProbability[] list )
	{
		var listOfList = list.ToList();
		
		return idProb.ProbValue(listOfList);
	}
}
