/*
 * Defines a trick as an asset with a name, coin reward, rage value, laugh level, jingle flag and
 * start time. It also keeps a play counter for the current session. Every property is virtual so
 * that subclasses such as the dummy trick can override it.
 */
using System;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game
{
	public class LevelTrick : ScriptableObject
	{
		private const string UnnamedTrickName = "<UnnamedTrick>";
        
        [SerializeField] 
        protected string _trickName = UnnamedTrickName;
        
        [SerializeField] 
        protected int _coinCount = 1;
        
        [SerializeField] 
        protected int _rageValue = 1000;

        [SerializeField] 
        protected LaughLevel _laughLevel;
        
        [SerializeField] 
        protected bool _playJingle;

        [SerializeField] 
        protected float _startTime;

        /// <summary>
        /// Not serialized, so the counter never reaches the saved asset and starts at zero on a new
        /// instance.
        /// </summary>
        [NonSerialized] 
        private int _timesPlayed;

        /// <summary>
        /// Uses different defaults from the field initializers: no jingle, a start time of 0.5, a
        /// medium laugh and a reset play counter. It returns this for chaining.
        /// </summary>
        public virtual LevelTrick Initialize(string name, int coins, int rage)
        {
	        _trickName = name;
	        _coinCount = coins;
	        _rageValue = rage;
	        _playJingle = false;
	        _startTime = 0.5f;
	        _laughLevel = LaughLevel.Medium;
	        _timesPlayed = 0;
	        return this;
        }
        
        #region Properties

        public virtual bool IsDummy
        {
	        get { return false; }
        }
        
        public virtual string TrickName
        {
            get { return _trickName; }
        }

        public virtual int CoinCount
        {
            get { return _coinCount; }
        }

        public virtual int RageValue
        {
            get { return _rageValue; }
        }

        public virtual float StartTime
        {
	        get
	        {
		        return _startTime;
	        }
	        set { _startTime = value; }
        }

        public virtual LaughLevel LaughLevel
        {
            get { return _laughLevel; }
            set { _laughLevel = value; }
        }
        
        public virtual bool PlayJingle
        {
            get { return _playJingle; }
            set { _playJingle = value; }
        }
        
        public virtual int TimesPlayed
        {
	        get
	        {
		        return _timesPlayed;
	        }
	        set { _timesPlayed = value; }
        }

        #endregion
	}
}
