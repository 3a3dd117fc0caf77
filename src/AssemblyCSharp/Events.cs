/*
 * Declares an empty Events class with only a parameterless constructor and no members.
 */
using UnityEngine;
using Dorrefen;
namespace AssemblyCSharp
{
	public class Events
	{
		public Events ()
		{
		}
		
	}
}
