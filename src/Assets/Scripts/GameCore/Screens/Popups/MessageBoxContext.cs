/*
 * Holds the bindable text of a message box popup: a caption, a description and two button labels.
 * Each value lives in its own UiData.Property<string>, exposed both as the property object and as
 * a plain string that reads and writes through it. The model passed to the constructor is kept as
 * Model for UiData.IModelReference. The price, revenue, load-level and event contexts below derive
 * from it and add their own properties the same way.
 */
using UnityEngine;

namespace Fencing
{
	public class MessageBoxContext : UiData.Context, UiData.IModelReference
	{
		/// <summary>
		/// Each backing property is created once with the instance and never replaced, so any
		/// binding made to the exposed property object stays valid for the context's lifetime.
		/// </summary>
		private readonly UiData.Property<string> _privateCaptionProperty = new UiData.Property<string>();

		private readonly UiData.Property<string> _privateDescriptionProperty = new UiData.Property<string>();

		private readonly UiData.Property<string> _privateButtonAProperty = new UiData.Property<string>();

		private readonly UiData.Property<string> _privateButtonBProperty = new UiData.Property<string>();

		public object Model { get; private set; }
		public UiData.Property<string> CaptionProperty
		{
			get
			{
				return _privateCaptionProperty;
			}
		}
		public UiData.Property<string> DescriptionProperty
		{
			get
			{
				return _privateDescriptionProperty;
			}
		}
		public UiData.Property<string> ButtonAProperty
		{
			get
			{
				return _privateButtonAProperty;
			}
		}
		public UiData.Property<string> ButtonBProperty
		{
			get
			{
				return _privateButtonBProperty;
			}
		}
		/// <summary>
		/// Caption, Description, ButtonA and ButtonB read and write through their property, so
		/// setting one goes through the same SetValue a binding would see.
		/// </summary>
		public string Caption
		{
			get
			{
				return CaptionProperty.GetValue();
			}
			set
			{
				CaptionProperty.SetValue(value);
			}
		}
		public string Description
		{
			get
			{
				return DescriptionProperty.GetValue();
			}
			set
			{
				DescriptionProperty.SetValue(value);
			}
		}
		public string ButtonA
		{
			get
			{
				return ButtonAProperty.GetValue();
			}
			set
			{
				ButtonAProperty.SetValue(value);
			}
		}
		public string ButtonB
		{
			get
			{
				return ButtonBProperty.GetValue();
			}
			set
			{
				ButtonBProperty.SetValue(value);
			}
		}

		/// <summary>
		/// The message box screens pass themselves here, so Model refers to the screen that created
		/// the context.
		/// </summary>
		public MessageBoxContext(object model)
		{
			Model = model;
		}
	}
}
