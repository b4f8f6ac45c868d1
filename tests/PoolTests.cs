using Xunit;

public class PoolTests
{
    class Item : BaseClass
    {
        public int awakeCount;
        public object arg;
        public override void Awake(params object[] item)
        {
            base.Awake(item);
            awakeCount++;
            arg = item.Length > 0 ? item[0] : null;
        }
    }

    [Fact]
    public void ClassPoolHandsOutRecyclesAndResets()
    {
        ClassPool<Item> pool = new ClassPool<Item>(2);
        Item a = pool.Spawn("first");
        Assert.True(a.isAwake && a.isWorking);
        Assert.Equal("first", a.arg);
        pool.Spawn();
        Assert.Empty(pool.m_Pool);
        // An empty pool still hands out a new object.
        Assert.True(pool.Spawn().isWorking);
        pool.Recycle(a);
        Assert.False(a.isWorking);
        Item again = pool.Spawn("second");
        Assert.Same(a, again);
        // Awake runs only on the first use, so the second spawn's argument is ignored.
        Assert.Equal(1, again.awakeCount);
        Assert.Equal("first", again.arg);
    }

    [Fact]
    public void ClassManagerKeepsOnePoolPerTypeAndRefusesUnknownTypes()
    {
        ClassManager manager = new ClassManager();
        CountDown down = manager.CreateScript<CountDown>();
        down.countId = 5;
        down.timer = 2;
        manager.ReleaseScript(down);
        Assert.Equal(0, down.countId);
        Assert.Equal(0, down.timer);
        Assert.Same(down, manager.CreateScript<CountDown>());
        Assert.Equal(1, manager.poolsCount);
        // A type with no pool yet is refused and not pooled.
        manager.ReleaseScript(new Item());
        Assert.Equal(1, manager.poolsCount);
    }
}
