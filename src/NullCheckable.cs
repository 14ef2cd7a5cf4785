/*
 * Converts an instance to true when its reference is not null.
 */
using UnityEngine;

public class NullCheckable 
{
	public static implicit operator bool (NullCheckable o)
	{
		return  !(o ==  null);
	}	
}
