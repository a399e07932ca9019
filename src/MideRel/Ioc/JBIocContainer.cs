/*
 * Resolves objects by mapping a requested type to a registered class and building that class
 * through constructor injection. Each result is cached, so later requests for the same requested
 * type return the same object. Register records type mappings, the instance overload puts a ready
 * object straight into the cache, and RegisterPropertyInjector adds hooks that run on each object
 * as it enters the cache. Get goes through GetObject, which checks the cache, then the mapping,
 * then picks a constructor with GetValidConstructor and fills its arguments recursively through
 * GetConstructorDependencies. Injectors only act on objects cached after they are added, so
 * register them first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MideRel.Utils;

namespace MideRel.Ioc
{
    public class JBIocContainer : IIocContainer
    {
        //format parameters: 1.concrete type name / 2.source type name 
        private const string WRONG_REGISTRATION = "Class {0} does not inherit/implement {1}";
        //format parameters: 1.missing type name
        private const string UNABLE_TO_CREATE_NOT_REGISTERED_FORMAT = "Unable to create since {0} it is not registered";
        //format parameters: 1.requested type name
        private const string UNABLE_TO_CREATE_NO_VALID_FORMAT = "Unable to create {0}, since there is no valid constructor";
        //format parameters: 1.requested type name / 2.dependency type name
        private const string UNABLE_TO_CREATE_DEPENDENCY_FORMAT = "Unable to construct {0}, since dependency {1} is not registered";

        /// <summary>
        /// Orders constructors by parameter count, largest first, by negating the ascending
        /// comparison; constructors with 3, 0 and 1 parameters are tried as 3, 1, 0. List.Sort is
        /// not stable, so constructors with equal counts have no fixed order.
        /// </summary>
        private static Comparison<ConstructorInfo> ConstructorInfoComparison = (constructorA, constructorB) =>
            -constructorA.GetParameters().Length.CompareTo(constructorB.GetParameters().Length);

        /// <summary>
        /// Maps a requested type to the class built for it; a later Register for the same key
        /// replaces the earlier entry.
        /// </summary>
        protected readonly IDictionary<Type, Type> _registeredTypes = new Dictionary<Type, Type>();

        /// <summary>
        /// Cache of resolved objects keyed by requested type, not by class; it is consulted before
        /// _registeredTypes, so a stored object wins over any mapping for that key.
        /// </summary>
        protected readonly IDictionary<Type, object> _createdConcretes = new Dictionary<Type, object>();

        /// <summary>
        /// Injectors applied in insertion order to each object cached by GetObject or by the
        /// instance overload of Register.
        /// </summary>
        protected readonly IList<IPropertyInjector> _propertyInjectors = new List<IPropertyInjector>();

        public JBIocContainer()
        {
        }

        public void Register<T, TConcrete>() where TConcrete : class, T
        {
            Register(typeof (T), typeof (TConcrete));
        }

        public void Register(Type sourceType, Type concreteType)
        {
            ArgumentValidator.AssertNotNull(sourceType, "sourceType");
            ArgumentValidator.AssertNotNull(concreteType, "concreteType");

            // Rejects interfaces, structs and other non-class concrete types, as well as any
            // pairing that IsDerivingFrom rejects.
            if (!concreteType.IsClass || !BoardKings.Utils.BKReflectionUtils.IsDerivingFrom(concreteType, sourceType))
            {
                throw new InvalidOperationException(string.Format(WRONG_REGISTRATION, concreteType.FullName,
                    sourceType.FullName));
            }

            Type concreteRegisteredType;
            // Adds or overwrites the mapping, but an object already cached for sourceType is not
            // dropped, so GetObject keeps returning it after a re-registration.
            if (!_registeredTypes.TryGetValue(sourceType, out concreteRegisteredType))
            {
                _registeredTypes.Add(sourceType, concreteType);
            }
            else
            {
                concreteRegisteredType = concreteType;
                _registeredTypes[sourceType] = concreteRegisteredType;
            }
        }

        public void Register<T, TConcrete>(TConcrete concreteInstance) where TConcrete : class, T
        {
            ArgumentValidator.AssertNotNull(concreteInstance, "concreteInstance");

            Type sourceType = typeof (T);

            // Injection runs before caching; the stored object replaces any earlier one for the
            // same T, including one built from a type mapping.
            InjectProperties(concreteInstance);
            
            object cachedInstance;
            if (!_createdConcretes.TryGetValue(sourceType, out cachedInstance))
            {
                _createdConcretes.Add(sourceType, concreteInstance);
            }
            else
            {
                _createdConcretes[sourceType] = concreteInstance;
            }
        }

        public T Get<T>()
        {
            return (T) GetObject(typeof (T));
        }
        
        public void RegisterPropertyInjector(IPropertyInjector injector)
        {
            ArgumentValidator.AssertNotNull(injector, "injector");
            // An injector already in the list by Equals is ignored, so each injector runs at most
            // once per object.
            if (_propertyInjectors.Contains(injector))
            {
                return;
            }

            _propertyInjectors.Add(injector);
        }

        private object GetObject(Type sourceType)
        {
            // A null type yields null rather than an exception.
            if (sourceType == null)
            {
                return null;
            }

            object instance;
            if (_createdConcretes.TryGetValue(sourceType, out instance))
            {
                return instance;
            }

            Type concreteType;
            if (!_registeredTypes.TryGetValue(sourceType, out concreteType))
            {
                throw new InvalidOperationException(string.Format(UNABLE_TO_CREATE_NOT_REGISTERED_FORMAT, sourceType.FullName));
            }

            // Each argument is resolved recursively through GetObject, so the whole dependency
            // chain is built and cached before this object.
            object[] instanceConstructionDependencies = GetConstructorDependencies(concreteType);
            instance = Activator.CreateInstance(concreteType, instanceConstructionDependencies);
            
            // Stored before properties are injected, so the object stays cached even if an
            // injector throws.
            _createdConcretes.Add(sourceType, instance);
            
            InjectProperties(instance);
            
            return instance;
        }

        private void InjectProperties(object injectionTarget)
        {
            if (injectionTarget == null)
            {
                return;
            }
                
            foreach (IPropertyInjector injector in _propertyInjectors)
            {
                injector.Inject(injectionTarget);
            }
        }

        private object[] GetConstructorDependencies(Type concreteType)
        {
            ConstructorInfo constructor = GetValidConstructor(concreteType);
            // Null means no public constructor has all of its parameters resolvable or optional.
            if (constructor == null)
            {
                throw new InvalidOperationException(string.Format(UNABLE_TO_CREATE_NO_VALID_FORMAT, concreteType.FullName));
            }
            ParameterInfo[] constructorParams = constructor.GetParameters();
            List<object> parameterInstances = new List<object>();

            foreach (ParameterInfo constructorParam in constructorParams)
            {
                try
                {
                    // Resolvable types are built, and an unresolvable optional parameter gets its
                    // declared default. GetValidConstructor has already excluded constructors with
                    // any other kind of parameter, so the array matches the parameter list in
                    // length and order.
                    if (CouldHaveInstance(constructorParam.ParameterType))
                    {
                        parameterInstances.Add(GetObject(constructorParam.ParameterType));
                    }
                    else if (constructorParam.IsOptional)
                    {
                        parameterInstances.Add(constructorParam.DefaultValue);
                    }
                }
                catch (Exception exception)
                {
                    // Any failure, including a nested one, is wrapped with this type and the
                    // parameter type, so a deep failure appears as a chain of inner exceptions.
                    throw new InvalidOperationException(string.Format(UNABLE_TO_CREATE_DEPENDENCY_FORMAT, concreteType.FullName, constructorParam.ParameterType.FullName),
                        exception);
                }
            }

            return parameterInstances.ToArray();
        }

        private ConstructorInfo GetValidConstructor(Type concreteType)
        {
            // Only public instance constructors count; a class with none yields null.
            ConstructorInfo[] constructors = concreteType.GetConstructors(BindingFlags.Instance | BindingFlags.Public);

            List<ConstructorInfo> constructorsList = new List<ConstructorInfo>(constructors);

            constructorsList.Sort(ConstructorInfoComparison);

            ConstructorInfo returnedConstructor = null;

            foreach (ConstructorInfo constructor in constructorsList)
            {
                // Each constructor is taken tentatively and cleared on the first parameter that is
                // neither resolvable nor optional. For example, (IFoo, int) is dropped when int is
                // neither registered nor optional, and the search moves on to a constructor with
                // fewer parameters.
                returnedConstructor = constructor;

                ParameterInfo[] constructorParameters = constructor.GetParameters();
                foreach (ParameterInfo parameter in constructorParameters)
                {
                    if (!CouldHaveInstance(parameter.ParameterType) && !parameter.IsOptional)
                    {
                        returnedConstructor = null;
                        break;
                    }
                }

                if (returnedConstructor != null)
                {
                    break;
                }
            }

            return returnedConstructor;
        }

        private bool CouldHaveInstance(Type requestedType)
        {
            // A type counts as resolvable if it is cached or mapped; this does not check that its
            // own dependencies can be built.
            return _createdConcretes.ContainsKey(requestedType) || _registeredTypes.ContainsKey(requestedType);
        }
    }
}
