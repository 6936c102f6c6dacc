/*
 * Encodes tree node ids in the low 63 bits of a long: each level owns a fixed-width bit field,
 * level 1 in the highest bits, and a node's id is its ancestors' fields plus its own with all
 * lower fields zero. The constructor fixes the field widths, LevelOf finds a node's depth from its
 * trailing zero fields, and the parent, child and sibling methods shift and mask using
 * GetRightFactorNumber, the count of bits below a level's field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeVex
{
    /// <summary>
    /// 可以表达64位数字二叉树的结构
    /// </summary>
    public class NumberTree
    {
        protected const int BIN_LENGTH = 63;

        public NumberTree(int firstFactor, params int[] factors)
        {
            TreeStructure = new SortedList<int, int>();
            int sum = firstFactor + factors.Sum();
            if (sum > BIN_LENGTH)
            {
                throw new ArgumentException("NumberTree的因子总数必须小于64");
            }

            if (factors.Length == 0)
            {
                // With one factor the 63 bits are cut into ceiling(63 / f) levels of width f, the
                // last taking the remainder: f = 10 gives q = 7, r = 3, so six levels of 10 and
                // one of 3, while f = 9 gives seven levels of 9.
                int q = (BIN_LENGTH + firstFactor - 1) / firstFactor;
                int r = BIN_LENGTH % firstFactor;
                for (int i = 0; i < q - 1; i++)
                {
                    TreeStructure.Add(i, firstFactor);
                }
                TreeStructure.Add(q - 1, r > 0 ? r : firstFactor);
            }
            else
            {
                int n = firstFactor;
                TreeStructure.Add(0, firstFactor);
                for (int i = 0; i < factors.Length; i++)
                {
                    n += factors[i];
                    TreeStructure.Add(i + 1, factors[i]);
                }
                // Explicit widths keep their order and any unused bits become one extra deepest
                // level, e.g. (3, 4) adds a 56-bit level, so the widths always add up to 63.
                if (n < BIN_LENGTH)
                {
                    TreeStructure.Add(TreeStructure.Count, BIN_LENGTH - n);
                }
            }
        }

        protected SortedList<int, int> TreeStructure { get; set; }

        /// <summary>
        /// 获取结构层数
        /// </summary>
        public int LevelCount => TreeStructure.Count;
        /// <summary>
        /// 按结构层级递增获取最小值
        /// </summary>
        /// <param name="parent">如果节点为0时返回第一层最小值</param>
        public long MinSonOf(long parent)
        {
            int n;
            long s;
            // Sets the field of the level below parent (level 1 for parent 0) to 1: with widths
            // (3, 4, 56), MinSonOf(0) = 1 << 60 and MinSonOf(1 << 60) = (1 << 60) + (1 << 56); a
            // node at the deepest level yields 0.
            if (parent == 0)
            {
                n = GetRightFactorNumber(1);
            }
            else
            {
                var tr = LevelOf(parent);
                if (tr >= TreeStructure.Count)
                {
                    return 0;
                }
                n = GetRightFactorNumber(tr + 1);
            }
            s = 1L << n;
            return parent + s;
        }
        /// <summary>
        /// 按结构层级递增获取最大值
        /// </summary>
        /// <param name="parent">如果节点为0时返回第一层最大值</param>
        public long MaxSonOf(long parent)
        {
            int n;
            long s;
            if (parent == 0)
            {
                n = GetRightFactorNumber(1);
            }
            else
            {
                var tr = LevelOf(parent);
                if (tr >= TreeStructure.Count)
                {
                    return 0;
                }
                n = GetRightFactorNumber(tr + 1);
            }
            // The result does not use parent's own bits: it is long.MaxValue with its lowest n
            // bits cleared, e.g. n = 56 gives 0x7F00000000000000.
            s = (long.MaxValue >> n) << n;
            return s;
        }
        /// <summary>
        /// 返回节点的下一个兄弟节点
        /// </summary>
        public long NextOf(long node)
        {
            int tr = LevelOf(node);
            int n = GetRightFactorNumber(tr);
            // Adds one to the node's own field, e.g. 1 << 60 becomes 2 << 60; 0 is returned when
            // the result is above MaxSonOf of the parent.
            long nx = ((node >> n) + 1) << n;
            var parent = ParentOf(node);
            var max = MaxSonOf(parent);
            return nx > max ? 0 : nx;
        }
        /// <summary>
        /// 计算右边的因子总和
        /// </summary>
        /// <param name="level">当前节点层级，计算结果包含至因子总数中</param>
        public int GetRightFactorNumber(int level)
        {
            // Sums the widths at indexes level and above, which with 1-based levels is the number
            // of bits below that level's field; with widths (3, 4, 56), GetRightFactorNumber(1) is
            // 60.
            int n = 0;
            for (int i = level; i < TreeStructure.Count; i++)
            {
                n += TreeStructure[i];
            }
            return n;
        }
        /// <summary>
        /// 查找父级
        /// </summary>
        public long ParentOf(long node)
        {
            var level = LevelOf(node);
            if (level < 2)
            {
                return 0;
            }
            // Clearing every bit below the parent's field drops the node's own and deeper fields,
            // e.g. (1 << 60) + (1 << 56) becomes 1 << 60; level-1 nodes get parent 0.
            int n = GetRightFactorNumber(level - 1);
            return (node >> n) << n;
        }

        /// <summary>
        /// 查找指定节点的祖先节点清单(从根到父)
        /// </summary>
        public long[] AncestorsOf(long node)
        {
            var level = LevelOf(node);
            if (level < 2)
            {
                return Array.Empty<long>(); 
            }

            // Filled from the back, so index 0 holds the level-1 ancestor and the last entry the
            // direct parent.
            var array = new long[level-1];
            for (int i = level - 2; i >= 0; i--)
            {
                array[i] = ParentOf(node);
                node = array[i];
            }

            return array;
        }

        /// <summary>
        /// 获取指定节点所在层级
        /// <para>0 表示无效节点</para>
        /// </summary>
        public int LevelOf(long node)
        {
            // Walks levels from the top and returns the first one whose lower fields are all zero,
            // so node 0 counts as level 1, and because the widths add up to 63 the deepest level
            // always matches.
            int sum = BIN_LENGTH;
            for (int i = 0; i < TreeStructure.Count; i++)
            {
                sum -= TreeStructure[i];
                long t = (node >> sum) << sum;
                if (node == t)
                {
                    return (i + 1);
                }
            }
            return 0;
        }
    }
}
