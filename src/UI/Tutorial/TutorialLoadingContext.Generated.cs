/*
 * View model holding one observable flag, IsLoading, that UI bindings can watch; the plain
 * accessor reads and writes through the Property object, which is never replaced.
 */
using System;
using UiData;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Fencing
{
	public class TutorialLoadingContext : global::UiData.Context
	{
		private readonly global::UiData.Property<bool> _privateIsLoadingProperty = new global::UiData.Property<bool>();
		public global::UiData.Property<bool> IsLoadingProperty
		{
			get { return _privateIsLoadingProperty; }
		}
		
		public bool IsLoading
		{
			get { return IsLoadingProperty.GetValue(); }
			set { IsLoadingProperty.SetValue(value); }
		}
	}
}
