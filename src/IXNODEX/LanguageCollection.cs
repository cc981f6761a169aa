/*
 * A serializable list of Language objects, with no added members.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
	[Serializable]
	public class LanguageCollection : List<Language>
	{
		public LanguageCollection()
		{
		}

	}	
}
