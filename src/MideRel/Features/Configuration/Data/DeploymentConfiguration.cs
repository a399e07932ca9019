using System;
using System.Collections.Generic;
using MideRel.Configuration.Interfaces;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.Configuration.Data {
  /// <summary>
  /// Helper that contains all configuration instances in a nice list for easier 
  /// serialization and deserialization, this class is marked as Serializable not
  /// to loose .Name property, also it can be extended to contain other meta data as well.
  /// </summary>
  [Serializable]
  public class DeploymentConfiguration {
    [SerializeField]
    protected List<string> SerializedConfigurations = new List<string>();

    [SerializeField]
    protected List<string> SerializedConfigurationTypes = new List<string>();

    [SerializeField]
    private string _deploymentName;

    private List<IConfigurable> _configurationInstances = new List<IConfigurable>();

    #region IDeploymentConfiguration Members, all members should not be serialized.

    public string DeploymentName { get { return _deploymentName; } }

    public List<IConfigurable> ConfigurationInstances { get { return _configurationInstances; } }
    #endregion
  
    /// <summary>
    /// Change name of the deployment.
    /// </summary>
    /// <param name="name">Name of the deployment.</param>
    public void ChangeDeploymentName(string name) {
      if(string.IsNullOrEmpty(name)) {
        return;
      }

      _deploymentName = name;
    }

    /// <summary>
    /// Gets instance of the configurable in this deployment.
    /// </summary>
    /// <param name="configurableType">desirable configurable type.</param>
    /// <returns>Instance of the desirable type, if found, null otherwise.</returns>
    public IConfigurable GetConfigurableInstance(Type configurableType) {
      return _configurationInstances.Find(configurable => configurable.GetType() == configurableType);
    }

    /// <summary>
    /// Verify if deployment configuration contains instance of configuration of specified type.
    /// </summary>
    /// <param name="configurableType">Desirable configurable type.</param>
    /// <returns>True if configuration was found, false otherwise.</returns>
    public bool ContainsConfiguration(Type configurableType) {
      return GetConfigurableInstance(configurableType) != null;
    }

    public void SaveConfigurations() {
      List<string> serializedConfigurationsList = new List<string>();
      List<string> serializedConfigurationTypesList = new List<string>();
      foreach(var configuration in _configurationInstances) {
        try {
          if(configuration == null) {
            continue;
          }

          string serializedConfiguration = JsonUtil.Serialize(configuration);
          if(!string.IsNullOrEmpty(serializedConfiguration)) {
            serializedConfigurationsList.Add(serializedConfiguration);
            serializedConfigurationTypesList.Add(configuration.GetType().AssemblyQualifiedName);
          }
        } catch(Exception e) {
          Debug.LogException(e);
        }
      }

      SerializedConfigurations.Clear();
      SerializedConfigurations.AddRange(serializedConfigurationsList);

      SerializedConfigurationTypes.Clear();
      SerializedConfigurationTypes.AddRange(serializedConfigurationTypesList);
    }

    public void LoadConfigurations() {
      List<IConfigurable> configurationInstances = new List<IConfigurable>();
      for(int i = 0; i < SerializedConfigurations.Count; ++i) {
        string serializedConfigurationType = SerializedConfigurationTypes[i];
        try {
          Type configurationType = Type.GetType(serializedConfigurationType);
          if(configurationType == null) {
            continue;
          }

          // Deserialize JSON configuration.
          string serializedConfiguration = SerializedConfigurations[i];
          object deserializedConfiguration = JsonUtil.Deserialize(serializedConfiguration,
              configurationType);

          if(deserializedConfiguration == null) {
            continue;
          }

          IConfigurable configurable = deserializedConfiguration as IConfigurable;
          if(configurable == null) {
            continue;
          }

          configurationInstances.Add(configurable);
        } catch(Exception e) {
          Debug.LogException(e);
        }
      }

      // Clear existing configuration instances and add all instances from the list.
      _configurationInstances.Clear();
      _configurationInstances.AddRange(configurationInstances);
    }
  }
}
