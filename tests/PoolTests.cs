/*
 * Exercises the framework's array and object pools and two small helpers through their public
 * calls. ArrayPool hands out arrays sized by powers of two and keeps collected ones for reuse.
 * SnManager hands out serial numbers and reuses disposed ones, and CommomCompare orders boxed ints
 * in an ArrayList. PoolManager stores PoolData objects by type, calling Destory when one is added
 * and Init when one is handed out, and PooledItem counts those two calls so each test can see when
 * the pool makes them.
 */
using System.Collections;
using GameFrameWork;
using Xunit;

namespace Program.Tests
{
    public class PooledItem : PoolData
    {
        public int inits;
        public int destroys;

        public override void Init()
        {
            inits++;
        }

        public override void Destory()
        {
            destroys++;
        }
    }

    public class PoolTests
    {
        [Fact]
        public void ArrayPoolHandsOutPowerOfTwoArraysAndTakesThemBack()
        {
            ArrayPool<int> pool = new ArrayPool<int>();
            // A request of 5 is rounded up to the next power of two, so the array is 8 long.
            int[] buffer = pool.Alloc(5);
            Assert.Equal(8, buffer.Length);
            pool.Collect(buffer);
            // The collected 8-long array serves a request of 7, which also rounds to 8; it is
            // given out only once, so the next request of 8 gets a different array.
            Assert.Same(buffer, pool.Alloc(7));
            Assert.NotSame(buffer, pool.Alloc(8));

            // A length that is not a power of two goes to the slot of its bit-length.
            int[] six = new int[6];
            pool.Collect(six);
            // The 6-long array comes back for a request of 4, so an array from the pool can be
            // longer than the rounded size asked for.
            Assert.Same(six, pool.Alloc(4));

            // Past the last slot the array has exactly the asked size and is never pooled.
            int[] big = pool.Alloc(40000);
            Assert.Equal(40000, big.Length);
            pool.Collect(big);
            Assert.NotSame(big, pool.Alloc(40000));
        }

        [Fact]
        public void SnManagerGivesBlocksOfSerialsAndReusesADisposedOneOnce()
        {
            SnManager sn = new SnManager();
            // A serial still in the pool is not pooled twice.
            sn.DisposeSn(3);
            // Serials start at 0 and run in order; the early DisposeSn(3) does not make 3 come out
            // a second time.
            for (int i = 0; i < 100; i++)
            {
                Assert.Equal(i, sn.GetSn());
            }
            sn.DisposeSn(42);
            // A disposed serial is handed out before the count goes on: 42 first, then 100.
            Assert.Equal(42, sn.GetSn());
            Assert.Equal(100, sn.GetSn());
        }

        [Fact]
        public void CommomCompareSortsAnArrayListWithEqualInts()
        {
            ArrayList list = new ArrayList();
            for (int i = 0; i < 20; i++)
            {
                list.Add(i % 3);
            }
            list.Sort(new CommomCompare());
            // Twenty values i % 3 give seven 0s (i = 0, 3 .. 18), seven 1s (i = 1, 4 .. 19) and
            // six 2s.
            Assert.Equal(new object[] { 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2 }, list.ToArray());
        }

        [Fact]
        public void PoolManagerGivesThePooledObjectBackAfterInit()
        {
            PoolManager pools = new PoolManager();
            PooledItem item = new PooledItem();
            pools.Add(item);
            // Adding an item calls its Destory once; GetData then returns that same object and
            // calls its Init.
            Assert.Equal(1, item.destroys);
            Assert.Same(item, pools.GetData<PooledItem>());
            Assert.Equal(1, item.inits);

            // With the pool empty again, GetData builds a new PooledItem and still calls Init on
            // it exactly once.
            PooledItem fresh = (PooledItem)pools.GetData<PooledItem>();
            Assert.NotSame(item, fresh);
            Assert.Equal(1, fresh.inits);

            pools.Add(item);
            pools.ClearPool();
            // ClearPool drops what was pooled, so the next request builds a new object.
            Assert.NotSame(item, pools.GetData<PooledItem>());
        }

        [Fact]
        public void PoolManagerKeepsNoRemovedDuplicateOrOverflowingObject()
        {
            PoolManager pools = new PoolManager();
            PooledItem removed = new PooledItem();
            removed.RemoveFromMemory();
            pools.Add(removed);
            // An object already removed with RemoveFromMemory is neither destroyed again nor
            // pooled.
            Assert.Equal(0, removed.destroys);
            Assert.NotSame(removed, pools.GetData<PooledItem>());

            PooledItem twice = new PooledItem();
            pools.Add(twice);
            pools.Add(twice);
            // Adding the same object twice pools it once: the second request gets a new object.
            Assert.Same(twice, pools.GetData<PooledItem>());
            Assert.NotSame(twice, pools.GetData<PooledItem>());

            for (int i = 0; i < 101; i++)
            {
                pools.Add(new PooledItem());
            }
            PooledItem overflow = new PooledItem();
            pools.Add(overflow);
            // The pool is empty before the loop; with 101 items added, one more is marked isRemove
            // instead of being kept.
            Assert.True(overflow.isRemove);
        }
    }
}
