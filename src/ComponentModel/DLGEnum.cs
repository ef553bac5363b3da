/*
 * Enum type that pairs each designer item with the name emitted into generated code, matched by
 * position. For example, items {"Grid"} with generated {"CATDlgGridLayout"} make
 * GetFinalValue("Grid") return "CATDlgGridLayout".
 */
using System;
using System.Collections.Generic;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel
{
	public class DLGEnum : VSDEnum
	{
		private string []	_generatedItems;

		public DLGEnum(string iEnumName, List<string> iEnumItems, List<string> iGeneratedItems) 
		: base (iEnumName, iEnumItems)
		{
			// Only the generated list is checked for emptiness.
			if (iGeneratedItems.Count == 0)
			{
				throw new NotSupportedException("An enumeration must have at least one member");
			}
			_generatedItems		= new string[iGeneratedItems.Count];
			iGeneratedItems.CopyTo(_generatedItems);
		}

		public override string GetFinalValue(string iValue)
		{
			// Scans Items for the first equal entry and returns the generated name at that index,
			// or null when nothing matches.
			string[]	items = Items;
			for (int i = 0; i < items.Length; ++i)
			{
				if (items[i] == iValue)
				{
					return _generatedItems[i];
				}
			}
			return null;
		}
	}
}
