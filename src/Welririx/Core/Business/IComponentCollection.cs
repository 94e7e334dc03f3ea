/*
 * An ordered, indexable and enumerable set of components that can be added to and updated
 * together.
 */
using System.Collections;

namespace Welririx.Core.Business
{
    /// <summary>
    /// An ordered set of components.
    /// </summary>
    public interface IComponentCollection : IEnumerable
    {
        int Count { get; }
        IComponent this[int p_nIndex] { get; }
        void Add(IComponent p_objComponent);
        void DisableAutoPage();
        void EnableAutoPage();
        Result Update();
    }
}
