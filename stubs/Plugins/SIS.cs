// Stand-in for Simple IAP System's IAPManager: the store's product groups, a restore that brings nothing back, every product unpaid.
using System.Collections.Generic;
using UnityEngine;

namespace SIS
{
    public partial class IAPManager : MonoBehaviour
    {
        public static IAPManager instance;

        public List<IAPGroup> IAPs = new List<IAPGroup>();

        static IAPManager()
        {
            Engine.Resetting += () => instance = null;
        }

        void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        protected internal override void OnCloned(Object original)
        {
            base.OnCloned(original);
            var groups = new List<IAPGroup>();
            foreach (IAPGroup group in IAPs)
            {
                var copy = new IAPGroup { id = group.id, name = group.name };
                foreach (IAPObject item in group.items)
                {
                    copy.items.Add(new IAPObject { id = item.id, title = item.title, description = item.description, price = item.price });
                }
                groups.Add(copy);
            }
            IAPs = groups;
        }

        public static List<IAPGroup> GetIAPs()
        {
            if (instance == null)
            {
                Debug.LogError("SIS: no IAPManager in the scene");
                return new List<IAPGroup>();
            }
            return instance.IAPs;
        }

        // Asks the store for earlier purchases; this store has none to give back.
        public static void RestoreTransactions()
        {
            Debug.Log("SIS restore transactions: nothing to restore");
        }
    }

    public partial class IAPGroup
    {
        public string id = string.Empty;
        public string name = string.Empty;
        public List<IAPObject> items = new List<IAPObject>();
    }

    public partial class IAPObject
    {
        public string id = string.Empty;
        public string title = string.Empty;
        public string description = string.Empty;
        public string price = string.Empty;
    }
}
