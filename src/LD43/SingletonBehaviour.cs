/*
 * Gives a MonoBehaviour subclass a static Instance, found on first access by searching loaded
 * objects of its type and cached until that object is destroyed.
 */
using UnityEngine;

namespace MideLix.LD43{
    public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>{
        private static T _instance;
        public static T Instance{
            get{
                if(_instance == null){
                    _instance = FindObjectOfType(typeof(T)) as T;
                }

                return _instance;
            }
        }
        protected SingletonBehaviour(){

        }
    }
}
