/*
 * Exposes settable previous and next neighbours for items in a doubly linked list.
 */
using UnityEngine;

public interface IEZLinkedListItem<T>
{
	T prev
	{
		get;
		set;
	}
	
	T next
	{
		get;
		set;
	}
}
