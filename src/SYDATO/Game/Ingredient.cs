/*
 * Describes one ingredient of a combination: its name, whether it is used up, and what it turns
 * into when consumed. The name also serves as its logic name for ICombinable.
 */
using System;
using UnityEngine;

namespace SYDATO.Game
{
    [Serializable]
    public class Ingredient : ICombinable
    {
        /// <summary>
        /// Shown in the inspector only when _consumeOnUse is set, since a result matters only for
        /// ingredients that are used up.
        /// </summary>
        [SerializeField]
        [Core.ConditionalHide("_consumeOnUse")]
        protected string _consumeResultName;
        
        [SerializeField] 
        protected string _ingredientName = "<UnnamedIngredient>";
        
        [SerializeField] 
        protected bool _consumeOnUse = true;
        
        /// <summary>
        /// The result name is not set here, so it stays null unless it comes from serialization.
        /// </summary>
        public Ingredient(string name, bool consume, GameEntity source = null)
        {
            _ingredientName = name;
            _consumeOnUse = consume;
        }

        public string IngredientName
        {
            get { return _ingredientName; }
        }

        public bool ConsumeOnUse
        {
            get { return _consumeOnUse; }
        }

        public string ConsumeResultName
        {
            get
            {
                return _consumeResultName;
            }
        }

        /// <summary>
        /// From the ICombinable interface.
        /// </summary>
        public string GetLogicName()
        {
            return IngredientName;
        }
    }
}
