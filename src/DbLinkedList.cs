/// <summary>
/// Keeps items in a circular doubly linked list closed by one sentinel node, nullNode, so
/// inserting, moving and removing need no null checks at the ends. Callers keep the ListNode each
/// push returns and pass it back to MoveFront, MoveBack or Remove for constant-time work. Nodes
/// come from a pool shared by every list of the same T, and Remove returns them to it. On an empty
/// list First and Last both return the sentinel, which IsValid rejects.
/// </summary>
public class DbLinkedList<T>
{
	public class ListNode
	{
		public ListNode next;
		public ListNode previous;//上一点
		public T data;

		internal void reset()
		{
		next = null;
		previous = null;
		data = default(T);
		}
	}
	private const int init_capacity = 100;
	private const int max_cached = 200;
	/// <summary>
	/// Because it is static in a generic class, one pool exists per element type T, shared by all
	/// lists of that type.
	/// </summary>
	internal static ResourceManagement.ObjectPool<ListNode> nodePool = new ResourceManagement.ObjectPool<ListNode>(init_capacity, max_cached, null, null);
	ListNode nullNode;
	public DbLinkedList()
	{
		nullNode = new ListNode();
		nullNode.next = nullNode;
		nullNode.previous = nullNode;
	}

	public ListNode PushFront(T data)
	{
		ListNode node = nodePool.New();
		node.data = data;

        // On an empty list _first is the sentinel itself, so these steps also set the sentinel's
        // previous link.
        ListNode _first = nullNode.next;
		node.next = _first;
		_first.previous = node;

		node.previous = nullNode;
		nullNode.next = node;

		return node;
	}

	public ListNode PushBack(T data)
	{
		ListNode node = nodePool.New();
		node.data = data;

        ListNode _last = nullNode.previous;
		node.previous = _last;
		_last.next = node;

		node.next = nullNode;
		nullNode.previous = node;

		return node;
	}

	public void MoveFront(ListNode node)
	{
		// The node must be a live node of this list; only the sentinel is turned away, since
		// moving it would break the ring.
		if (node != nullNode)
        {
            ListNode _first = nullNode.next;
            if (node != _first)
            {
                //移除node
				node.previous.next = node.next;
				node.next.previous = node.previous;

                node.next = _first;
                _first.previous = node;

                node.previous = nullNode;
                nullNode.next = node;
            }
		}
	}

	public void MoveBack(ListNode node)
	{
		if (node != nullNode)
        {
            ListNode _last = nullNode.previous;
            if (node != _last)
            {
                //移除node
				node.previous.next = node.next;
				node.next.previous = node.previous;
                
                node.previous = _last;
                _last.next = node;

                node.next = nullNode;
                nullNode.previous = node;
            }
		}
	}

	public void Remove(ListNode node)
	{
		if (node != nullNode)
        {
            node.previous.next = node.next;
            node.next.previous = node.previous;

            // Clearing links and data before pooling drops the references the node held; the pool
            // may hand the same node to a later push, so a removed handle must not be used again.
            node.reset();

            nodePool.Store(node);
		}
	}

	public ListNode First
    {
        get
        {
            return nullNode.next;
        }
    }

	public ListNode Last
    {
        get
        {
            return nullNode.previous;
        }
    }

	public bool IsValid(ListNode node)
    {
        return node != nullNode;
    }
}
