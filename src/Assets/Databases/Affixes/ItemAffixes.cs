/*
 * Static prefix and suffix string arrays, both starting out empty.
 */
using UnityEngine;

public static class ItemAffixes
{
	public static string[] Suffixes = new string[0];

	public static string[] Prefixes = new string[0];
}
