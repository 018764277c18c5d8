using Fencing;
using UiData;

namespace Fencing
{
	public class SettingsContext : Context, IModelReference
	{
		public SettingsContext(object model)
		{
			this.Model = model;
		}

		public object Model { get; private set; }

		private readonly Property<float> _privateSoundProperty = new Property<float>(false);

		public Property<float> SoundProperty
		{
			get { return this._privateSoundProperty; }
		}

		public float Sound
		{
			get { return this.SoundProperty.GetValue(); }
			set { this.SoundProperty.SetValue(value); }
		}

		private readonly Property<float> _privateMusicProperty = new Property<float>(false);

		public Property<float> MusicProperty
		{
			get { return this._privateMusicProperty; }
		}

		public float Music
		{
			get { return this.MusicProperty.GetValue(); }
			set { this.MusicProperty.SetValue(value); }
		}

		private readonly Property<bool> _privateHitSoundProperty = new Property<bool>(false);

		public Property<bool> HitSoundProperty
		{
			get { return this._privateHitSoundProperty; }
		}

		public bool HitSound
		{
			get { return this.HitSoundProperty.GetValue(); }
			set { this.HitSoundProperty.SetValue(value); }
		}

		private readonly Property<int> _privateTargetFramerateProperty = new Property<int>(false);

		public Property<int> TargetFramerateProperty
		{
			get { return this._privateTargetFramerateProperty; }
		}

		public int TargetFramerate
		{
			get { return this.TargetFramerateProperty.GetValue(); }
			set { this.TargetFramerateProperty.SetValue(value); }
		}

		private readonly Property<int> _privateQualityProperty = new Property<int>(false);

		public Property<int> QualityProperty
		{
			get { return this._privateQualityProperty; }
		}

		public int Quality
		{
			get { return this.QualityProperty.GetValue(); }
			set { this.QualityProperty.SetValue(value); }
		}

		private readonly Property<string> _privateQualityLevelProperty = new Property<string>(false);

		public Property<string> QualityLevelProperty
		{
			get { return this._privateQualityLevelProperty; }
		}

		public string QualityLevel
		{
			get { return this.QualityLevelProperty.GetValue(); }
			set { this.QualityLevelProperty.SetValue(value); }
		}

		public readonly VariableContext<LanguageContext> CurrentLanguageEzVariableContext = new VariableContext<LanguageContext>();

		public LanguageContext CurrentLanguage
		{
			get { return this.CurrentLanguageEzVariableContext.Value; }
			set { this.CurrentLanguageEzVariableContext.Value = value; }
		}

		private readonly Property<bool> _privateLoggedInProperty = new Property<bool>(false);

		public Property<bool> LoggedInProperty
		{
			get { return this._privateLoggedInProperty; }
		}

		public bool LoggedIn
		{
			get { return this.LoggedInProperty.GetValue(); }
			set { this.LoggedInProperty.SetValue(value); }
		}

		private readonly Property<string> _privateNameProperty = new Property<string>(false);

		public Property<string> NameProperty
		{
			get { return this._privateNameProperty; }
		}

		public string Name
		{
			get { return this.NameProperty.GetValue(); }
			set { this.NameProperty.SetValue(value); }
		}

		private readonly Property<bool> _privateIsAndroidProperty = new Property<bool>(false);

		public Property<bool> IsAndroidProperty
		{
			get { return this._privateIsAndroidProperty; }
		}

		public bool IsAndroid
		{
			get { return this.IsAndroidProperty.GetValue(); }
			set { this.IsAndroidProperty.SetValue(value); }
		}

		private readonly Property<bool> _privateIsLoggingInFBProperty = new Property<bool>(false);

		public Property<bool> IsLoggingInFBProperty
		{
			get { return this._privateIsLoggingInFBProperty; }
		}

		public bool IsLoggingInFB
		{
			get { return this.IsLoggingInFBProperty.GetValue(); }
			set { this.IsLoggingInFBProperty.SetValue(value); }
		}

		private readonly Property<bool> _privateGooglePlayAvailableProperty = new Property<bool>(false);

		public Property<bool> GooglePlayAvailableProperty
		{
			get { return this._privateGooglePlayAvailableProperty; }
		}

		public bool GooglePlayAvailable
		{
			get { return this.GooglePlayAvailableProperty.GetValue(); }
			set { this.GooglePlayAvailableProperty.SetValue(value); }
		}

		private readonly Property<bool> _privateGooglePlayLoggedInProperty = new Property<bool>(false);
		
			public Property<bool> GooglePlayLoggedInProperty
			{
				get { return this._privateGooglePlayLoggedInProperty; }
			}
		
			public bool GooglePlayLoggedIn
			{
				get { return this.GooglePlayLoggedInProperty.GetValue(); }
				set { this.GooglePlayLoggedInProperty.SetValue(value); }
			}
	}
}
