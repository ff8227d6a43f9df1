/*
 * An Item subclass with no members of its own.
 */
using UnityEngine;
using Bot12Enum;

namespace item
{
	public class EnegyPackBlue : Item 
	{
	}
}
