using System;
using System.Collections.Generic;

namespace BaseGui
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class LogDataList : LinkedList<LogData>
	{
		public DateTime timeStamp;

		/// <summary>
		/// Orders nodes by param using an ordinal, case-sensitive compare.
		/// </summary>
		public void Sort()
		{
			// BUBBLE SORT
			// iterate through until last full pass has made no swaps
			bool swapped = Count > 0;
			while (swapped)
			{
				swapped = false;
				LinkedListNode<LogData> sorted = First;
				// A pass ends only when no neighbours were out of order. Each swap moves a node
				// one place towards the end.
				while (sorted.Next != null)
				{
					int compare = String.CompareOrdinal(sorted.Value.param, sorted.Next.Value.param);
					if (compare > 0)
					{
						// move the node one place further along the list
						LinkedListNode<LogData> cache = sorted.Next;
						this.Remove(sorted);
						this.AddAfter(cache, sorted);
						swapped = true;
						continue;   // sorted node now sits after its former successor, so compare it with its new next node
					}
					sorted = sorted.Next;
				}
			}
		}
	}
}
