using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MideRel.Misc
{
    /// <summary>
    /// Класс MonoBehaviour для работы без необходимости каждый раз вызывать методы Unity  
    /// </summary>
    public class JellyBehavior : MonoBehaviour {

        /// <summary>
        /// Invoke для Action
        /// </summary>
        public void Invoke(Action action, float time)
        {
            StartCoroutine(InvokeRoutine(action, time));
        }

        private IEnumerator InvokeRoutine(Action action, float time)
        {
            yield return new WaitForSeconds(time);
            action();
        }

        /// <summary>
        /// Получить компонент-реализатор интерфейса
        /// </summary>
        public TInterface GetInterfaceComponent<TInterface>() where TInterface : class
        {
            return GetComponent(typeof (TInterface)) as TInterface;
        }

        /// <summary>
        /// Найти все объекты в сцене с указанным интерфейсом
        /// </summary>
        public static List<TInterface> FindObjectsOfInterface<TInterface>() where TInterface : class
        {
            var monoBehaviours = FindObjectsOfType(typeof(MonoBehaviour));
            var result = new List<TInterface>();

            foreach (var behaviour in monoBehaviours)
            {
                var tInterface = behaviour as TInterface;
                if (tInterface != null) result.Add(tInterface);
            }

            return result;
        }
    }
}
