/*
 * Keeps a ScriptableObject asset holding a serialized, reorderable list of animation entries, with
 * case-insensitive lookup by name, lookup by clip, and editing operations such as add, insert,
 * remove, sort and merge. Each EntityAnimation pairs an AnimationClip with an offset, a size, a
 * loop start frame and a keyframe count, and it counts as empty when its size is zero.
 * EmptyAnimation is a zero-sized placeholder entry. The static factories look up named entries in
 * the full set, in a fixed direction order, and build a four- or eight-direction movement set from
 * them. Common bounds are the union of the rectangles of the non-empty entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Malee;
using SYDATO.Core;
using UnityEngine;

namespace SYDATO.Game
{
    /// <summary>
    /// Also acts as an IAnimationClipSource by reporting the clips of its entries, and can be
    /// enumerated directly with foreach.
    /// </summary>
    public class EntityAnimSet : ScriptableObject, IAnimationClipSource, IEnumerable
    {
        [Serializable]
        public class AnimationArray : ReorderableArray<EntityAnimation>
        {
            /// <summary>
            /// Equal names compare as 1 instead of 0, so SortedList.Add never sees a duplicate key
            /// and never throws; entries with the same name are all kept. Sort only reads the
            /// Values, so keys are never looked up.
            /// </summary>
            private static readonly IComparer<string> NameComparer = Comparer<string>.Create((a, b) =>
            {
                var c = Comparer<string>.Default.Compare(a, b);
                return c == 0 ? 1 : c;
            });

            /// <summary>
            /// Utility sort function. Allows use of animation not at index 0. 
            /// This will "lock" the first element, assuming it might contain the fallback/default animation.
            /// </summary>
            /// <param name="lockFirst">Custom function to allow any animation in index 0 of the list to be sorted except the fallback animation</param>
            /// <param name="emptyAnimsAtEnd">Force empty animations to the end of the list</param>
            public void Sort(bool lockFirst = true, bool emptyAnimsAtEnd = false)
            {
                // Result order is the locked first entry, then the non-empty entries by name, then
                // the empty entries by name. For example, [def, walk, idle(empty), attack] with
                // Sort(true, true) becomes [def, attack, walk, idle].
                EntityAnimation firstAnim = null;
                SortedList<string, EntityAnimation> emptyList = null;
                // The Count check stops RemoveAt(0) on an empty list; with nothing removed,
                // firstAnim stays null and nothing is reinserted.
                if (lockFirst && Count > 0)
                {
                    firstAnim = this[0];
                    RemoveAt(0);
                }

                if (emptyAnimsAtEnd)
                {
                    emptyList = new SortedList<string, EntityAnimation>(NameComparer);
                }

                var tempList = new SortedList<string, EntityAnimation>(NameComparer);
                // Runs after the first entry was removed, so the locked entry is never sorted.
                foreach (var anim in this)
                {
                    if (emptyAnimsAtEnd && anim.IsEmpty)
                    {
                        emptyList.Add(anim.Name, anim);
                    }
                    else
                    {
                        tempList.Add(anim.Name, anim);
                    }
                }

                // The sorted non-empty entries go back first, so that Insert(0) and AddRange can
                // then place the locked entry in front and the empty entries behind them.
                CopyFrom(tempList.Values);
                if (firstAnim != null)
                {
                    Insert(0, firstAnim);
                }

                if (emptyList != null && emptyList.Count > 0)
                {
                    AddRange(emptyList.Values);
                }
            }
        }

        public const string AnimPrefixIdle = "ms";
        public const string AnimPrefixWalk = "mg";
        public const string AnimPrefixSneak = "sn";
        public const string AnimPrefixRun = "mr";

        public Action<EntityAnimSet> OnAnimSetModified;

        [SerializeField] [Reorderable] protected AnimationArray _animations;

        public EntityAnimation this[int index] => _animations[index];

        /// <summary>
        /// Returns the first entry whose name matches while ignoring case, and null for a null or
        /// empty name.
        /// </summary>
        public EntityAnimation GetAnimByName(string animName)
        {
            if (string.IsNullOrEmpty(animName)) return null;
            return _animations.FirstOrDefault(anim => anim.Name.EqualsIgnoreCase(animName));
        }

        public EntityAnimation GetAnimByAnimationClip(AnimationClip clip)
        {
            if (clip == null) return null;
            return _animations.FirstOrDefault(anim => anim.AnimClip != null && anim.AnimClip == clip);
        }

        /// <summary>
        /// -1 marks a name with no match; a found empty entry reports 0 through Length.
        /// </summary>
        public float GetAnimLength(string animName)
        {
            var anim = GetAnimByName(animName);
            if (anim == null) return -1;
            return anim.Length;
        }

        public virtual void Initialize(IEnumerable<EntityAnimation> anims)
        {
            SetAnims(anims);
        }

        public int Count => _animations == null ? 0 : _animations.Count;

        /// <summary>
        /// Creates the list on first use. An entry that is already present, found through IndexOf,
        /// is not added twice, and its existing index is returned instead. A new entry is appended,
        /// so the second IndexOf finds it at the end.
        /// </summary>
        public int Add(EntityAnimation anim)
        {
            if (_animations == null)
            {
                _animations = new AnimationArray();
                _animations.Add(anim);
                return 0;
            }

            var index = _animations.IndexOf(anim);
            if (index < 0)
            {
                _animations.Add(anim);
                index = _animations.IndexOf(anim);
            }

            return index;
        }

        public void Insert(int index, EntityAnimation anim)
        {
            _animations.Insert(index, anim);
        }

        public void Remove(EntityAnimation anim)
        {
            if (_animations == null) return;
            _animations.Remove(anim);
        }

        /// <summary>
        /// Indexes past the end are ignored instead of throwing.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (_animations == null || _animations.Count < index + 1) return;
            _animations.RemoveAt(index);
        }

        public void Sort()
        {
            // Keeps index 0 in place and pushes empty entries to the end.
            _animations.Sort(true, true);
        }

        /// <summary>
        /// Replaces all current entries with newAnims in their given order.
        /// </summary>
        public void SetAnims(IEnumerable<EntityAnimation> newAnims)
        {
            if (_animations == null)
            {
                _animations = new AnimationArray();
            }

            _animations.Clear();
            _animations.AddRange(newAnims);
        }

        public int IndexOf(EntityAnimation anim)
        {
            if (_animations == null) return -1;
            return _animations.IndexOf(anim);
        }

        public static MovementAnimSet CreateDirectionalAnimSet(EntityAnimSet fullAnimSet, MoveType moveType)
        {
            // Undefined and any value from Unknown upward have no name list, so they yield null.
            if (fullAnimSet == null || moveType == MoveType.Undefined || moveType >= MoveType.Unknown) return null;
            var directionalSortedAnimNames = MoveAnimNames.GetAnimNames(moveType);
            return CreateDirectionalAnimSet(fullAnimSet, directionalSortedAnimNames);
        }

        public static MovementAnimSet CreateDirectionalAnimSet(EntityAnimSet fullAnimSet, string[] sortedAnimNames)
        {
            // Index 0 to 3 of sortedAnimNames are up, right, down, left, and 4 to 7 are up-right,
            // down-right, down-left, up-left, matching AssignDirectionalAnims.
            if (fullAnimSet == null || sortedAnimNames.Length == 0)  return null;

            var sortedAnims = new EntityAnimation[sortedAnimNames.Length];
            int animCount = 0;
            for (int i = 0; i < sortedAnimNames.Length; i++)
            {
                sortedAnims[i] = fullAnimSet.GetAnimByName(sortedAnimNames[i]);
                if (sortedAnims[i] == null)
                {
                    // A missing name among the first four makes the whole result null; missing
                    // diagonals are allowed and stay null in sortedAnims.
                    if (i <= 3) // the four main directions are required
                    {
                        return null;
                    }
                }
                else
                {
                    animCount++;
                }
            }

            MovementAnimSet animSet;
            // The choice counts the names that were found, not the array length. For example,
            // eight names with six found gives animCount 6 and a Movement8AnimSet, while the same
            // eight names with only the four main ones found gives a plain MovementAnimSet.
            bool is8Way = animCount > 4;
            if (is8Way)
            {
                animSet = CreateInstance<Movement8AnimSet>();
            }
            else
            {
                animSet = CreateInstance<MovementAnimSet>();
            }
            AssignDirectionalAnims(animSet, sortedAnims);

            return animSet;
        }

        private static void AssignDirectionalAnims(MovementAnimSet theSet, EntityAnimation[] sortedDirectionAnims)
        {
            theSet.SetUp(sortedDirectionAnims[0]);
            theSet.SetRight(sortedDirectionAnims[1]);
            theSet.SetDown(sortedDirectionAnims[2]);
            theSet.SetLeft(sortedDirectionAnims[3]);

            // if we have the extra animations we split into another Movement8AnimSet
            var altSet = theSet as Movement8AnimSet;
            // Diagonals are set only on an eight-way set whose array has at least eight slots; any
            // missing diagonal is passed in as null.
            if (altSet != null && sortedDirectionAnims.Length >= 8)
            {
                altSet.SetUpRight(sortedDirectionAnims[4]);
                altSet.SetDownRight(sortedDirectionAnims[5]);
                altSet.SetDownLeft(sortedDirectionAnims[6]);
                altSet.SetUpLeft(sortedDirectionAnims[7]);
            }
        }

        /// <summary>
        /// Returns true as soon as a second name ending in "x" (case-insensitive) is seen, and
        /// false if fewer than two are found.
        /// </summary>
        private bool ScanForDirectional8Anims()
        {
            int count = 0;
            foreach (var anim in _animations)
            {
                if (anim.Name.EndsWith("x", StringComparison.InvariantCultureIgnoreCase))
                {
                    count += 1;
                }

                if (count > 1)
                {
                    return true;
                }
            }

            return count > 1;
        }

        public List<EntityAnimation> ToList()
        {
            if (_animations == null || _animations.Count == 0)
            {
                return new List<EntityAnimation>();
            }

            // Returns a new list holding the same EntityAnimation objects, so reordering it does
            // not change the set, but editing an element does.
            return _animations.ToList();
        }

        public IEnumerator<EntityAnimation> GetEnumerator()
        {
            return _animations.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Rect GetCommonBounds(bool invertedVertical = false)
        {
            if (_animations == null || _animations.Count == 0) return Rect.zero;
            return EntityAnimation.CalculateCommonBounds(_animations, invertedVertical);
        }

        public void ZeroOutEmptyAnimOffsets()
        {
            // Only entries whose IsEmpty is true, meaning their size is zero, get their offset
            // reset; all others keep theirs.
            if (_animations == null || _animations.Count == 0) return;
            for (int i = 0; i < _animations.Length; i++)
            {
                if (_animations[i].IsEmpty)
                {
                    _animations[i].Offset = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Matches incoming entries by name, ignoring case. An unmatched entry is appended as the
        /// same object. A matched one is only overwritten through CloneFrom when updateExisting is
        /// set. Two incoming entries with the same name add the first and treat the second as
        /// existing.
        /// </summary>
        public void MergeEntityAnimations(IEnumerable<EntityAnimation> anims, bool updateExisting = false)
        {
            int added = 0;
            int updated = 0;
            foreach (var entityAnimation in anims)
            {
                var existing = GetAnimByName(entityAnimation.Name);
                
                if (existing == null)
                {
                    _animations.Add(entityAnimation);
                    added += 1;
                }
                else if (updateExisting) 
                {
                    existing.CloneFrom(entityAnimation);
                    updated += 1;
                }
            }
            Debug.LogFormat("MergeEntityAnimations: added {0} new animations...", added);
            if (updateExisting)
            {
                Debug.LogFormat("MergeEntityAnimations: updated {0} existing animations...", updated);
            }
        }

        /// <summary>
        /// Appends to the caller's list without clearing it. Entries without a clip are skipped,
        /// and a clip shared by several entries is added once per entry.
        /// </summary>
        public void GetAnimationClips(List<AnimationClip> clips)
        {
            if (_animations == null || _animations.Count == 0) return;
            for (int i = 0; i < _animations.Length; i++)
            {
                var clip = _animations[i].AnimClip;
                if (clip == null) continue;
                clips.Add(clip);
            }
        }
    }

    /// <summary>
    /// One named animation entry. Offset and size describe where its sprite sits, and a zero size
    /// marks it as empty.
    /// </summary>
    [Serializable]
    public class EntityAnimation : IComparable<EntityAnimation>
    {
        [SerializeField] protected string _name;
        [SerializeField] protected AnimationClip _animClip;
        [SerializeField] protected Vector3 _offset;
        [SerializeField] protected Vector3 _size;
        [SerializeField] protected int _loopStartFrame;

        // the original keyframe count.
        [SerializeField] protected int _spriteKeyframeCount;   
    
        [SerializeField] protected bool _forceMultiFrame;

        /// <summary>
        /// These two fields are private and have no SerializeField, so Unity does not save them
        /// with the asset; they are only set through the full constructor.
        /// </summary>
        private string _objectName; // origin object that the animation came from. Used for prefix
        private string _levelName; // only important for anims that were exported from object scenes as they would be the same prefix as objects (such as a door) found in a level

        public EntityAnimation()
        {
        }

        /// <summary>
        /// A null or empty animName leaves _name at its default.
        /// </summary>
        public EntityAnimation(AnimationClip animClip, string animName, string objectName, string levelName,
            Vector3 roomOffset, Vector3 size, int keyFrameCount)
        {
            if (!string.IsNullOrEmpty(animName))
            {
                _name = animName;
            }

            _animClip = animClip;
            _objectName = objectName;
            _levelName = levelName;
            _offset = roomOffset;
            _size = size;
            _spriteKeyframeCount = keyFrameCount;
        }

        /// <summary>
        /// Copies clip, offset, size, loop start and keyframe count, but keeps this entry's own
        /// name, force-multi-frame flag, object name and level name.
        /// </summary>
        public void CloneFrom(EntityAnimation src)
        {
            _animClip = src._animClip;
            _offset = src._offset;
            _size = src._size;
            _loopStartFrame = src._loopStartFrame;
            _spriteKeyframeCount = src._spriteKeyframeCount;
        }

        public string Name => _name;
        public string ObjectName => _objectName;
        public string LevelName => _levelName;
        public int LoopStartFrame { get { return _loopStartFrame; } set { _loopStartFrame = value; } }

        /// <summary>
        /// The EmptyAnimation type check is needed because that class hides IsEmpty with new
        /// instead of overriding it. Without a clip, a non-empty entry counts as one frame at 24
        /// fps, which is about 0.0417 seconds.
        /// </summary>
        public float Length
        {
            get
            {
                if (this is EmptyAnimation) return 0f;
                // The implicit bool test on a Unity Object is false for a destroyed clip, which a
                // plain null check would miss.
                if (_animClip != null && _animClip)
                    return _animClip.length;
                return IsEmpty ? 0 : 1 / 24f;
            }
        }

        /// <summary>
        /// Does this animation have multiple frames. Set this value to force it becomes multi-frame if it is single frame already
        /// </summary>
        public bool IsMultiFrame => _animClip != null && (_forceMultiFrame || (_spriteKeyframeCount > 1 && !IsEmpty));

        public bool ForceMultiFrame { get { return _forceMultiFrame; } set { _forceMultiFrame = value; } }

        public Vector3 Offset
        {
            get => _offset;
            set => _offset = value;
        }

        public virtual Vector3 Size => _size;
        /// <summary>
        /// Any non-zero component makes the entry non-empty, even when it has no clip.
        /// </summary>
        public virtual bool IsEmpty => _size == Vector3.zero;

        public virtual bool HasSoundTriggers
        {
            get
            {
                // A sound trigger is any clip event whose function name is OnAnimAudioTrigger,
                // ignoring case.
                if (_animClip == null || _animClip.events.Length == 0) return false;
                return _animClip.events.FirstOrDefault(ev => ev.functionName.EqualsIgnoreCase("OnAnimAudioTrigger")) !=
                       null;
            }
        }

        public AnimationClip AnimClip => _animClip;

        public virtual IEnumerable<AnimationEvent> GetSoundTriggers()
        {
            if (_animClip == null || _animClip.events.Length == 0) return new AnimationEvent[0];
            return _animClip.events.Where(ev => ev.functionName.EqualsIgnoreCase("OnAnimAudioTrigger"));
        }

        /// <summary>
        /// Orders by Length, with null before non-null. For example, (null, x) gives -1, (x, null)
        /// gives 1, and equal lengths give 0.
        /// </summary>
        public static int CompareAnimLength(EntityAnimation animA, EntityAnimation animB)
        {
            if (animA == null && animB == null) return 0;
            if (animA != null && animB != null)
            {
                return animA.Length == animB.Length ? 0 : animA.Length > animB.Length ? 1 : -1;
            }

            return animB != null ? -1 : 1;
        }

        /// <summary>
        /// A null argument counts as absent, so the other entry's length wins; when both are null
        /// the result is 0.
        /// </summary>
        public static float GetLongestAnimLength(EntityAnimation animA, EntityAnimation animB)
        {
            if (animA == null && animB == null) return 0f;
            if (animA != null && animB != null)
            {
                return animA.Length >= animB.Length ? animA.Length : animB.Length;
            }

            if (animB != null) return animB.Length;
            return animA.Length;
        }

        /// <summary>
        /// Gets a common rect based off of anims. The anim collection should exist in the same code / entity.
        /// </summary>
        /// <param name="anims"></param>
        /// <param name="invertedVertical">should the resulting vertical value be multiplied by -1?</param>
        public static Rect CalculateCommonBounds(IList<EntityAnimation> anims, bool invertedVertical = false)
        {
            // Empty entries and EmptyAnimation instances are skipped. Rect.zero means nothing has
            // been collected yet, so the first non-empty rectangle seeds the union. When
            // invertedVertical is set, each offset y is negated before the union and the final
            // yMin is negated back; for example, an offset y of 2 becomes -2 inside the union. An
            // input with only empty entries returns Rect.zero.
            if (anims == null || anims.Count == 0) return Rect.zero;

            Rect commonRect = Rect.zero;
            float y = invertedVertical ? -1f : 1f;
            foreach (var anim in anims)
            {
                if (anim.IsEmpty || anim is EmptyAnimation) continue;
                if (commonRect == Rect.zero)
                {
                    commonRect = new Rect(anim.Offset.x, anim.Offset.y * y, anim.Size.x, anim.Size.y);
                }
                else
                {
                    commonRect = commonRect.UnionRect(new Rect(anim.Offset.x, anim.Offset.y * y, anim.Size.x,
                        anim.Size.y));
                }
            }

            return new Rect(commonRect.xMin, commonRect.yMin * y, commonRect.width, commonRect.height);
        }

        public int CompareTo(EntityAnimation other)
        {
            // Null sorts before any entry; otherwise entries are ordered by name with
            // string.CompareTo, which depends on the current culture.
            if (other == null) return 1;
            return _name.CompareTo(other.Name);
        }
    }

    /// <summary>
    /// Placeholder entry built with a zero offset and size and no keyframes, so the base IsEmpty is
    /// true for it as well.
    /// </summary>
    public class EmptyAnimation : EntityAnimation
    {
        public EmptyAnimation(string animName)
        {
            _name = animName;
            _offset = _size = Vector3.zero;
            _spriteKeyframeCount = 0;
        }

        public EmptyAnimation() : this("EmptyAnimation")
        {
        }

        /// <summary>
        /// These members hide the base ones with new, so they only apply when the object is typed
        /// as EmptyAnimation; calls through an EntityAnimation reference use the base members,
        /// which Length and CalculateCommonBounds handle with explicit type checks.
        /// </summary>
        public new Vector3 Size => Vector3.zero;
        public new bool IsEmpty => true;
        public new bool HasSoundTriggers => false;
    }
}
