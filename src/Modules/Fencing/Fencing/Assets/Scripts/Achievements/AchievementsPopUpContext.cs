/*
 * Holds the pop-up's name for UI binding. The model object is given once in the constructor and
 * cannot be replaced afterward; AchievementsPopUp passes itself.
 */
using UiData;
using UnityEngine;
namespace Fencing
{
  public class AchievementsPopUpContext : Context, IModelReference
  {
    public AchievementsPopUpContext(object model)
    {
      Model = model;
    }
    
    public object Model { get; private set; }
    
    
    private readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty
    {
      get { return _privateNameProperty; }
    }
    
    
    public string Name
    {
      get { return NameProperty.GetValue(); }
      set { NameProperty.SetValue(value); }
    }

  }
}
