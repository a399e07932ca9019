using System;
using System.Collections.Generic;
using System.Reflection;
using MideRel.Configuration.Attributes;
using MideRel.Configuration.Data.Interfaces;
using MideRel.Configuration.Interfaces;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.Configuration.Data {
  [Serializable]
  public class ConfigurationSettingsData : ISerializationCallbackReceiver, 
      IConfigurationSettingsData {
    private const string DEFAULT_DEPLOYMENT_NAME = "Production";
    private const string UNABLE_TO_CREATE_CONFIGURATION_ERROR_FORMAT = 
        "Unable to create configuration of type {0}, perhaps it doesn't have default constructor?";

    [SerializeField]
    private string _currentDeployment = DEFAULT_DEPLOYMENT_NAME;

    [SerializeField]
    private DeploymentConfiguration _masterDeploymentConfiguration = 
        new DeploymentConfiguration();

    [SerializeField]
    private List<DeploymentConfiguration> _overrideDeploymentConfigurations = 
        new List<DeploymentConfiguration>();

    public string CurrentDeployment {
      get { return _currentDeployment; }
      set { _currentDeployment = value; }
    }

    public DeploymentConfiguration MasterDeploymentConfiguration {
      get {
        if(!DEFAULT_DEPLOYMENT_NAME.Equals(_masterDeploymentConfiguration.DeploymentName)) {
          _masterDeploymentConfiguration.ChangeDeploymentName(DEFAULT_DEPLOYMENT_NAME);
        }

        return _masterDeploymentConfiguration;
      }
    }

    /// <summary>
    /// Gets a modifiable list of override deployment configurations.
    /// If configuration is not found in the override deployment the
    /// MasterDeploymentConfig one will be used instead.
    /// </summary>
    public List<DeploymentConfiguration> OverrideDeploymentConfigurations {
      get { return _overrideDeploymentConfigurations; }
    }

    public bool TryAddOverrideDeployment(string name) {
      // Validate name and make sure that there isn't any deployment with the same name.
      if(string.IsNullOrEmpty(name)) {
        return false;
      }

      DeploymentConfiguration deploymentConfiguration = FindDeployment(name);
      if(deploymentConfiguration != null) {
        return false;
      }

      // Create new instance of deployment configuration and it to the list.
      deploymentConfiguration = new DeploymentConfiguration();
      deploymentConfiguration.ChangeDeploymentName(name);
      _overrideDeploymentConfigurations.Add(deploymentConfiguration);
      return true;
    }

    public bool RemoveDeployment(string name) {
      if(string.IsNullOrEmpty(name)) {
        return false;
      }

      // Do not allow to remove master deployment
      if(IsDeploymentNameEquals(name, MasterDeploymentConfiguration)) {
        return false;
      }

      DeploymentConfiguration deploymentConfiguration = FindDeployment(name);
      if(deploymentConfiguration == null) {
        return false;
      }

      _overrideDeploymentConfigurations.Remove(deploymentConfiguration);
      return true;
    }

    public bool RefreshConfigurations() {
      bool wasModified = false;

      // Find all concreate classes that are implementing IConfigurable,
      // make sure they do have override configured to create unnecessary
      // checks during deserialization to speed up loading.
      IEnumerable<Type> configurables = BoardKings.Utils.BKReflectionUtils.FindDerivedTypes<IConfigurable>();
      foreach(var type in configurables) {
        // Ignore interfaces and abstract implementations.
        if(!type.IsClass || type.IsAbstract) {
          continue;
        }

        // Ignore types that have ConfugurationIgnoreAttribute attribute defned.
        object[] ignoreAttributes = type.GetCustomAttributes(
            typeof(ConfigurationIgnoreAttribute), false);
        if(ignoreAttributes.Length > 0) {
          continue;
        }

        // Add configuration only if it wasn't initialized previously.
        if(!MasterDeploymentConfiguration.ContainsConfiguration(type)) {
          try {
            // Create new configuration instance and add it to the master
            // deployment configuration list.
            IConfigurable configurable = CreateConfigurable(type);
            if(configurable != null) {
              MasterDeploymentConfiguration.ConfigurationInstances.Add(configurable);
            }
          } catch(Exception e) {
            Debug.LogError(string.Format(UNABLE_TO_CREATE_CONFIGURATION_ERROR_FORMAT,
                    type.FullName));
            Debug.LogException(e);
            continue;
          }

          wasModified = true;
        }
      }

      return wasModified;
    }

    public DeploymentConfiguration GetCurrentDeploymentConfiguration() {
      return FindDeployment(CurrentDeployment);
    }

    public bool OverrideCurrentDeploymentConfiguration(Type configurationType) {
      // Validate passed parameters
      if(IsInvalidConfigurationOrDeployment(configurationType)) {
        return false;
      }

      // Validate current target deployment.
      DeploymentConfiguration deploymentConfiguration = GetCurrentDeploymentConfiguration();
      if(deploymentConfiguration == null) {
        return false;
      }

      // Do not allow to over configure if there is already an override present.
      if(deploymentConfiguration.ContainsConfiguration(configurationType)) {
        return false;
      }

      // Make sure that there is an existing delegate configuration in the master configuration.
      if(!MasterDeploymentConfiguration.ContainsConfiguration(configurationType)) {
        return false;
      }

      // Craete new configuration instance, no reason to fail inside RefreshConfigurations method.
      IConfigurable configurable = CreateConfigurable(configurationType);
      if(configurable == null) {
        return false;
      }

      deploymentConfiguration.ConfigurationInstances.Add(configurable);
      return true;
    }

    public bool InheritCurrentDeploymentConfigurable(Type configurationType) {
      // Validate passed parameters
      if(IsInvalidConfigurationOrDeployment(configurationType)) {
        return false;
      }

      // Validate current target deployment.
      DeploymentConfiguration deploymentConfiguration = GetCurrentDeploymentConfiguration();
      if(deploymentConfiguration == null) {
        return false;
      }

      // Locate desired Configurable in the current deployment.
      IConfigurable configurable = deploymentConfiguration.GetConfigurableInstance(
          configurationType);
      if(configurable != null) {
        deploymentConfiguration.ConfigurationInstances.Remove(configurable);
      }

      return true;
    }

    public T GetConfigurable<T>() where T: class,IConfigurable {
      return GetConfigurable(typeof(T)) as T;
    }

    public IConfigurable GetConfigurable(Type configurationType) {
      if(configurationType == null) {
        return null;
      }

      IConfigurable configurable;
      DeploymentConfiguration deployConfiguration = GetCurrentDeploymentConfiguration();
      if(deployConfiguration != null) {
        configurable = deployConfiguration.GetConfigurableInstance(configurationType);
        if(configurable != null) {
          return configurable;
        }
      }

      configurable = MasterDeploymentConfiguration.GetConfigurableInstance(configurationType);
      return configurable;
    }

    public void ApplyConfigurations() {
      DeploymentConfiguration deploymentConfiguration = GetCurrentDeploymentConfiguration();
      bool isCurrentlyMasterSelected = IsCurrentlyMasterSelected();

      List<IConfigurable> configurables = MasterDeploymentConfiguration.ConfigurationInstances;
      foreach(var baseConfiguration in configurables) {

        // Skip if configurable isn't an applier.
        IConfigurableApplier configurableApplier = baseConfiguration as IConfigurableApplier;
        if(configurableApplier == null) {
          continue;
        } 

        // If master deployment was not selected then we can lookup if any config was overridden.
        if(!isCurrentlyMasterSelected && deploymentConfiguration != null) {
          IConfigurableApplier overrideApplier = deploymentConfiguration.GetConfigurableInstance(
              baseConfiguration.GetType()) as IConfigurableApplier;
          // If override was found use it instead of base master configurable.
          if(overrideApplier != null) {
            configurableApplier = overrideApplier;
          }
        }

        // Apply configurable.
        configurableApplier.ApplyConfiguration(baseConfiguration);
      }
    }

    #region helpers

    private bool IsInvalidConfigurationOrDeployment(Type configurationType) {
      return configurationType == null ||
             IsCurrentlyMasterSelected();
    }

    private IConfigurable CreateConfigurable(Type ofType) {
      if(ofType == null) {
        return null;
      }

      IConfigurable configurable = Activator.CreateInstance(ofType) as IConfigurable;
      return configurable;
    }

    private bool IsCurrentlyMasterSelected() {
      return IsDeploymentNameEquals(CurrentDeployment, MasterDeploymentConfiguration);
    }

    private DeploymentConfiguration FindDeployment(string name) {
      // Check if it is a design deployment.
      if(IsDeploymentNameEquals(name, MasterDeploymentConfiguration)) {
        return MasterDeploymentConfiguration;
      }

      // Search in overrides
      foreach(var deployConfiguration in _overrideDeploymentConfigurations) {
        if(IsDeploymentNameEquals(name, deployConfiguration)) {
          return deployConfiguration;
        }
      }

      return null;
    }

    private bool IsDeploymentNameEquals(string name,
                                        DeploymentConfiguration deploymentConfiguration) {
      // Fail fast if name is empty or no configuration was provided.
      if(string.IsNullOrEmpty(name) || deploymentConfiguration == null) {
        return false;
      }

      return name.Equals(deploymentConfiguration.DeploymentName,
          StringComparison.InvariantCultureIgnoreCase);
    }
    #endregion

    #region Implementation of ISerializationCallbackReceiver

    public void OnBeforeSerialize() {
      // Save master deployment configuration.
      MasterDeploymentConfiguration.SaveConfigurations();

      // Save current deployment as well.
      foreach(var deploymentConfig in _overrideDeploymentConfigurations) {
        deploymentConfig.SaveConfigurations();
      }
    }

    public void OnAfterDeserialize() {
      // Load master deployment configuration.
      MasterDeploymentConfiguration.LoadConfigurations();

      // Load current deployment as well.
      foreach(var deploymentConfig in _overrideDeploymentConfigurations) {
        deploymentConfig.LoadConfigurations();
      }
    }
    #endregion
  }
}
