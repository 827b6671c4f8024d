/*
 * Defines a combination asset: a named set of ingredients plus the result animation and sprite
 * layer to use, and trick and invalid flags. The fields are filled either by the Unity serializer
 * or by Initialize, which is meant for assets built in code. Afterwards only the animation name
 * and the ingredient list can be changed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game
{
    public sealed class Combination : ScriptableObject
    {
        [SerializeField] private string _combinationName = "<UnnamedCombination>";
        [SerializeField] private string _resultAnimNameToPlay;
        [SerializeField] private int _resultSpriteLayer;
        [SerializeField] private bool _isTrick = true;
        [SerializeField] private bool _isInvalid;
        [SerializeField] private List<Ingredient> _ingredients;

        /// <summary>
        /// A null params array gives an empty list, never null. A non-null array is copied into a
        /// new list, so later edits to the array do not reach this asset.
        /// </summary>
        public void Initialize(string name, string animation, int layer, bool trick, bool wrong, params Ingredient[] ingreds)
        {
            _combinationName = name;
            _resultAnimNameToPlay = animation;
            _resultSpriteLayer = layer;
            _isTrick = trick;
            _isInvalid = wrong;

            if (ingreds != null)
            {
                _ingredients = new List<Ingredient>(ingreds);
            }
            else
            {
                _ingredients = new List<Ingredient>();
            }
        }
        
        public string CombinationName
        {
            get { return _combinationName; }
        }
        
        public string ResultAnimNameToPlay
        {
            get { return _resultAnimNameToPlay; }
            set { _resultAnimNameToPlay = value; }
        }

        public int ResultSpriteLayer
        {
            get { return _resultSpriteLayer; }
        }

        public bool IsTrick
        {
            get { return _isTrick; }
        }

        public bool IsInvalid
        {
            get { return _isInvalid; }
        }
        
        /// <summary>
        /// Returns the live list, not a copy, so callers can change the asset's ingredients through
        /// it. It can be null after SetIngredients(null).
        /// </summary>
        public List<Ingredient> Ingredients
        {
            get { return this._ingredients; }
        }

        public int IngredientCount
        {
            get { return _ingredients == null ? 0 : _ingredients.Count; }
        }
        
        /// <summary>
        /// Unlike Initialize, a null argument leaves the list null rather than empty. The old list
        /// is cleared before it is replaced, so any caller still holding it from Ingredients sees
        /// it emptied.
        /// </summary>
        public void SetIngredients(Ingredient[] ingredients)
        {
            if (ingredients == null)
            {
                if (_ingredients != null)
                {
                    _ingredients.Clear();
                }
                _ingredients = null;
            }
            else
            {
                if (_ingredients != null)
                {
                    _ingredients.Clear();
                }
                
                _ingredients = new List<Ingredient>(ingredients);
            }
        }
    }
}
