/*
 * Presents one value as an IReadOnlyList: Count is always 1, index 0 returns it, any other index
 * throws.
 */
using System.Collections;

namespace App.Core;

/// <summary>
/// A read-only list that holds exactly one item.
/// </summary>
public sealed class SingleItemReadOnlyList<T> : IReadOnlyList<T>
{
    private readonly T _item;

    public SingleItemReadOnlyList(T item)
    {
        _item = item;
    }

    /// <summary>
    /// Negative indexes throw too; only 0 is valid.
    /// </summary>
    public T this[int index] => index == 0 ? _item : throw new ArgumentOutOfRangeException(nameof(index));

    public int Count => 1;

    public IEnumerator<T> GetEnumerator()
    {
        yield return _item;
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
