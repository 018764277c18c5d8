/*
 * One entry of the fixture bracket, as a bindable context with a display name and four flags. Each
 * value is stored in a UiData Property, with a plain wrapper that reads and writes through it.
 */
using System;
using UiData;
using UI.Sources;
using S;
using PestelLib.SharedLogic.Defs;
using PestelLib.ClientConfig;
using PestelLib.SharedLogic;
using PestelLib.MecanimTransitionStorage;

namespace Fencing
{
    public class FixtureListElementContext: Context
    {
	    /// <summary>
	    /// Holds an empty string for later-round slots until a surviving entry's name is copied in.
	    /// </summary>
	    private readonly UiData.Property<System.String> _privateNameProperty = new UiData.Property<System.String>();
	    public UiData.Property<System.String> NameProperty
	    {
		    get 
		    {
			    return _privateNameProperty;
		    }
	    }

	    public System.String Name
	    {
		    get 
		    {
			    return NameProperty.GetValue();
		    }

		    set 
		    {
			    NameProperty.SetValue(value);
		    }
	    }
	    /// <summary>
	    /// FixtureListScreen sets this on entries that are not carried into the next round, and the
	    /// entries left false advance.
	    /// </summary>
	    private readonly UiData.Property<System.Boolean> _privatePassedProperty = new UiData.Property<System.Boolean>();
	    public UiData.Property<System.Boolean> PassedProperty
	    {
		    get 
		    {
			    return _privatePassedProperty;
		    }
	    }

	    public System.Boolean Passed
	    {
		    get 
		    {
			    return PassedProperty.GetValue();
		    }

		    set 
		    {
			    PassedProperty.SetValue(value);
		    }
	    }
	    /// <summary>
	    /// Marks the two entries of the pairing currently shown as the player's match.
	    /// </summary>
	    private readonly UiData.Property<System.Boolean> _privateIsPlayerProperty = new UiData.Property<System.Boolean>();
	    public UiData.Property<System.Boolean> IsPlayerProperty
	    {
		    get 
		    {
			    return _privateIsPlayerProperty;
		    }
	    }

	    public System.Boolean IsPlayer
	    {
		    get 
		    {
			    return IsPlayerProperty.GetValue();
		    }

		    set 
		    {
			    IsPlayerProperty.SetValue(value);
		    }
	    }
	    /// <summary>
	    /// Set on the entry that is the actual player, which is slot 0 at first, then slot 8 and
	    /// slot 12 as rounds advance.
	    /// </summary>
	    private readonly UiData.Property<System.Boolean> _privateIsRealProperty = new UiData.Property<System.Boolean>();
	    public UiData.Property<System.Boolean> IsRealProperty
	    {
		    get
		    {
			    return _privateIsRealProperty;
		    }
	    }

	    public System.Boolean IsReal
	    {
		    get
		    {
			    return IsRealProperty.GetValue();
		    }

		    set
		    {
			    IsRealProperty.SetValue(value);
		    }
	    }
	    private readonly UiData.Property<System.Boolean> _privateStrikethroughProperty = new UiData.Property<System.Boolean>();
	    public UiData.Property<System.Boolean> StrikethroughProperty
	    {
		    get 
		    {
			    return _privateStrikethroughProperty;
		    }
	    }

	    public System.Boolean Strikethrough
	    {
		    get 
		    {
			    return StrikethroughProperty.GetValue();
		    }

		    set 
		    {
			    StrikethroughProperty.SetValue(value);
		    }
	    }
    } 
}
