/*
 * A base picker data source. Its default text looks like "Item2-5", and selecting an item does
 * nothing.
 */
using UnityEngine;

namespace Picker
{
	public class ExampleMassiveStringPicker : MonoBehaviour
	{
		public virtual string GetText(int columnIndex, int index)
		{
			return "Item" +  columnIndex  + "-"+ index;
		}

		public virtual void OnSelectItem(int index)
		{
		}
	}
}
