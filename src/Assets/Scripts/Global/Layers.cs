/*
 * Layer names as constants, so code shares one spelling of each string.
 */
using UnityEngine;

namespace Fencing
{
	public class Layers
	{
		public const string Character = "Character";
		public const string Hidden    = "Hidden";
		public const string Preview   = "Preview";
		public const string City      = "City";
	}
}
