/*
 * Guild rank strings for leader, officer and member.
 */
using UnityEngine;

namespace Dorrefen
{
public class GuildMemberType
{
	public const string LEADER = "LEADER";
	public const string OFFICER = "OFFICER";
	public const string MEMBER = "MEMBER";
}
}
