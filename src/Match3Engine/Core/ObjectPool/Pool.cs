/*
 * Reuses pool objects from a list of idle items, asking the ICreator for a new one only when the
 * list is empty. Push calls OnPoolEnter and Pop calls OnPoolExit on recycled items, and Pop always
 * applies the given memento state.
 */
using System.Collections.Generic;
using Match3Engine.Memento;

namespace Match3Engine.Core.ObjectPool
{
    public class Pool : IPool
    {
        private ICreator _creator;
        private List<IPoolObject> _itemList;

        public Pool(ICreator creator)
        {
            _creator = creator;
            _itemList = new List<IPoolObject>();
        }

        public IPoolObject Pop(IMemento state)
        {
            IPoolObject newObject;

            // Takes the earliest pushed item first; newly created objects skip OnPoolExit but
            // still get SetState.
            if (0 < _itemList.Count)
            {
                newObject = _itemList[0];
                _itemList.RemoveAt(0);
                newObject.OnPoolExit();
            }
            else
            {
                newObject = _creator.Create();
            }

            newObject.SetState(state);

            return newObject;
        }

        public T Pop<T>(IMemento state) where T : IPoolObject
        {
            return (T)Pop(state);
        }

        public void Push(IPoolObject item)
        {
            item.OnPoolEnter();
            _itemList.Add(item);
        }

        public void Clear()
        {
            for (int i = _itemList.Count - 1; 0 <= i; i--)
            {
                _itemList[i].Destroy();
                _itemList.RemoveAt(i);
            }
        }
    }
}
