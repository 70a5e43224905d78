/*
 * Two growable arrays in which each element remembers its own slot, so membership checks and
 * removal take constant time without searching. Add stores an item at the end and writes its
 * position into the item; Remove moves the last item into the gap, so order is not kept. A
 * position of -1 marks an item held by no array. IndexArray reads positions through ICanIndex,
 * while IndexItemArray uses IndexItem's _aryInd field.
 */
using System;

public interface ICanIndex
{
	/// <summary>
	/// The stored slot is a single int, so an item can be tracked by only one array at a time.
	/// </summary>
	int AryIndex{ get; set; }
}

public class IndexArray<T> where T : class, ICanIndex
{
	private T[] items;
	int capacity;
	int capacityadd;
	int count;
	public IndexArray(int initcapacity, int capadd)
	{
		capacity = initcapacity;
		capacityadd = capadd;
		items = new T[capacity];
		count = 0;
	}

	/// <summary>
	/// Growth is linear: with a start of 4 and an increment of 4, the fifth Add makes an 8-slot
	/// array and copies the four items.
	/// </summary>
	void Grow()
	{
		T[] itemTmp = new T[capacity + capacityadd];
		Array.Copy(items, itemTmp, count);
		items = itemTmp;
		capacity += capacityadd;
	}

	public void Add(T item)
	{
		if(count == capacity)
		{
			Grow();
		}
		items[count] = item;
		item.AryIndex = count;
		count++;
	}

	public void Remove(T item)
	{
        int idx = item.AryIndex;
		// Checking that the slot still holds this very item stops a stale index from removing
		// something else. With count 5, removing the item at 1 moves the item at 4 into slot 1,
		// sets its index to 1 and clears slot 4.
		if (idx >= 0 && items[idx] == item)
		{
			item.AryIndex = -1;

			if (idx != count - 1)
			{
				items[idx] = items[count-1];
				items[idx].AryIndex = idx;
			}

			items[--count] = null;
		}
    }

	public bool InArray(T item)
	{
        int idx = item.AryIndex;
		return idx >= 0 && items[idx] == item;
	}

	public int Count
	{
        get
        {
            return count;
        }
	}

	public T this[int i]
	{
        get
        {
            if (i >= 0 && i < count)
            {
                return items[i];
            }
            else
            {
                return null;
            }
        }
	}

	public void Clear()
	{
		for(int i = 0; i < count; i++)
		{
			if(items[i] != null)
			{
				items[i].AryIndex = -1;
			}
			items[i] = null;
		}
		count = 0;
	}

	public delegate void IterateDo(T item);
	public delegate int IterateSum(T item, int val);
	public void IterateAll(IterateDo itdo)
	{
		for (int i = 0; i < count; ++i)
		{
			itdo(items[i]);
		}
	}

	/// <summary>
	/// Folds every item into a running total that starts at 0, so an empty array returns 0.
	/// </summary>
	public int Sum(IterateSum isum)
	{
		int sum = 0;
		for (int i = 0; i < count; ++i)
		{
			sum = isum(items[i], sum);
		}
		return sum;
	}
}

public class IndexItemArray<T> where T : IndexItem
{
	private T[] items;
	int capacity;
	int capacityadd;
	int count;
	public IndexItemArray(int initcapacity, int capadd)
	{
		capacity = initcapacity;
		capacityadd = capadd;
		items = new T[capacity];
		count = 0;
	}

	void Grow()
	{
		T[] itemTmp = new T[capacity + capacityadd];
		Array.Copy(items, itemTmp, count);
		items = itemTmp;
		capacity += capacityadd;
	}

	public void Add(T item)
	{
		if(count == capacity)
		{
			Grow();
		}
		items[count] = item;
		item._aryInd = count;
		count++;
	}

	public void Remove(T item)
	{
		int idx = item._aryInd;
		if (idx >= 0 && items[idx] == item)
		{
			item._aryInd = -1;

			if (idx != count - 1)
			{
				items[idx] = items[count-1];
				items[idx]._aryInd = idx;
			}

			items[--count] = null;
		}
	}

	public bool InArray(T item)
	{
		int idx = item._aryInd;
		return idx >= 0 && items[idx] == item;
	}

	public int Count
	{
		get
		{
			return count;
		}
	}

	public T this[int i]
	{
		get
		{
			if (i >= 0 && i < count)
			{
				return items[i];
			}
			else
			{
				return null;
			}
		}
	}
}

public class IndexItem
{
	internal int _aryInd = -1;
}
