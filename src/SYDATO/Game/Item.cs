/*
 * Tags a GameEntity with the Item object class right after base Awake.
 */
using UnityEngine;

namespace SYDATO.Game
{
    public class Item : GameEntity
    {
        protected override void Awake()
        {
            base.Awake();
            _class = GameEntity.ObjectClass.Item;
        }
    }
}
