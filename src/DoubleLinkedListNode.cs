/// <summary>
/// Pooled node of a doubly linked list carrying a payload t and a string taken from Awake's first
/// argument; Release unlinks it and clears the payload.
/// </summary>
public class DoubleLinkedListNode<T>: BaseClass where T: class,new()
{
    public string nodeContent = "";
    public DoubleLinkedListNode<T> prev = null;
    public DoubleLinkedListNode<T> next = null;
    public T t = default(T);
    public override void Awake(params object[] item)
    {
        base.Awake(item);
        nodeContent = item[0] as string;
    }
    public override void Release()
    {
         base.Release();
        prev = next = null;
        t = default(T);
    }
}
