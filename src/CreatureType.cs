/*
 * String constants for creature categories: twelve named kinds plus ALL. Code compares them as
 * plain, case-sensitive string values.
 */
using UnityEngine;

namespace Dorrefen
{
public class CreatureType
{
	public const string UNDEAD = "UNDEAD";
	public const string BESTIAL = "BESTIAL";
	public const string ABOMINABLE = "ABOMINABLE";
	public const string DEMONIC = "DEMONIC";
	public const string CORRUPTED = "CORRUPTED";
	public const string RIGHTEOUS = "RIGHTEOUS";
	public const string ETHEREAL = "ETHEREAL";
	public const string VAMPIRIC = "VAMPIRIC";
	public const string LYCANTHROPE = "LYCANTHROPE";
	public const string TECHNO = "TECHNO";
	public const string XENO = "XENO";
	public const string DRACONIC = "DRACONIC";
	public const string ALL = "ALL";
}
}
