/*
 * Hands out virtual disks by interleaved weighted round-robin, and also looks disks up by name.
 * The constructor sorts the shared list by ascending weight in place, then fixes the maximum
 * weight and a common divisor. GetDisk then steps a shared index and threshold under a lock.
 */
using System.Runtime.CompilerServices;
using DrabeVex.Files;

namespace DrabeVex;

public class VirtualDiskLoadBalancer
{
    private readonly int _maxWeight;
    private readonly int _gcd;
    private readonly List<VirtualDisk> _weightList;
    private int _currentIndex;
    private int _currentWeight;
    private readonly object _locker = new();

    public VirtualDiskLoadBalancer(List<VirtualDisk> vdList)
    {
        _weightList = vdList;
        _currentIndex = -1;
        _currentWeight = 0;
        _maxWeight = GetMaxWeight(_weightList);
        _gcd = GetMaxGCD(_weightList);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public VirtualDisk GetDisk()
    {
        lock (_locker)
        {
            var disk = RoundRobin();
            // When RoundRobin returns null because every weight is zero, the first disk (the
            // lowest weight after sorting) is used.
            return disk ?? _weightList[0];
        }
    }

    public VirtualDisk GetDisk(string name)
    {
        return _weightList.Find(w => w.Name == name);
    }

    /// <summary>
    /// After sorting, index 0 holds the smallest weight. The method returns the largest i below
    /// that weight which divides every weight, or 1 when none does. For example, weights 6 and 9
    /// give 3.
    /// </summary>
    private int GetMaxGCD(List<VirtualDisk> list)
    {
        list.Sort(new WeightCompare());
        var maxWeight = _weightList[0].Weight;
        var maxGCD = 1;
        for (var i = 1; i < maxWeight; i++)
        {
            bool isGCD = true;
            foreach (var vd in list)
            {
                if (vd.Weight % i == 0)
                {
                    continue;
                }
                isGCD = false;
                break;
            }
            if (isGCD)
            {
                maxGCD = i;
            }
        }

        return maxGCD;
    }

    private static int GetMaxWeight(List<VirtualDisk> list)
    {
        var maxWeight = 0;
        foreach (var vd in list)
        {
            if (maxWeight < vd.Weight)
            {
                maxWeight = vd.Weight;
            }
        }

        return maxWeight;
    }

    /// <summary>
    /// Each pass over index 0 lowers the threshold by the divisor, resetting it to the maximum
    /// weight at zero or below. A disk is returned when its weight meets the threshold. For
    /// example, weights A=1 and B=2 yield B, A, B, B, A, B, which is a 2:1 share.
    /// </summary>
    private VirtualDisk RoundRobin()
    {
        while (true)
        {
            _currentIndex = (_currentIndex + 1) % _weightList.Count;
            if (_currentIndex == 0)
            {
                _currentWeight -= _gcd;
                if (0 >= _currentWeight)
                {
                    _currentWeight = _maxWeight;
                    if (_currentWeight == 0)
                    {
                        return null;
                    }
                }
            }

            if (_weightList[_currentIndex].Weight >= _currentWeight)
            {
                return _weightList[_currentIndex];
            }
        }
    }
}

public class WeightCompare : IComparer<VirtualDisk>
{
    /// <summary>
    /// Orders disks by ascending weight.
    /// </summary>
    public int Compare(VirtualDisk x, VirtualDisk y)
    {
        return x.Weight - y.Weight;
    }

}
