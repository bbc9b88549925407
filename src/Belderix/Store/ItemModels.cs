/*
 * Maps inventory types to scene model objects and remembers one of them as current. GetModel first
 * hides the remembered model, then returns and records the first entry whose type matches; when
 * nothing matches it logs, returns null and keeps the hidden old model recorded.
 */
using Belderix;
using Belderix.Enum;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belderix.Store
{
    public class ItemModels : MonoBehaviour
    {

        [Serializable]
        public class Model
        {
            [SerializeField]
            private string name;
            public InventoryType type;
            public GameObject model;
        }
        
        public List<Model> models;

        internal GameObject currentModel;
        
        public GameObject GetModel(InventoryType type)
        {
            if (currentModel)
            {
                currentModel.SetActive(false);
            }
            foreach (Model m in models)
            {
                if (m.type == type)
                {
                   currentModel = m.model;
                    return currentModel;
                }
            }
            Debug.Log("No Model found in  :" + type.ToString());
            return null;
        }
    }
}
