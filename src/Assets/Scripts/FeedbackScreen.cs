/*
 * Collects a feedback subject, message and email through a bound FeedbackScreenContext, checks
 * them, and sends them as a SendFeedback request. Awake creates the view model and attaches it to
 * the UIRootContext, but dependency injection waits until Start, so Send and GoBack need Start to
 * have run. Send passes each field through UpdateOutline, which shows a field's outline at
 * _outlinesAlpha when the field fails and hides it when it passes. All three checks share one
 * success flag. The request is queued and the screen closed only when every check passes.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using PestelLib.SharedLogic.Defs;
using UiData;
using UnityDI;
using PestelLib.ServerClientUtils;
using S;


namespace Fencing
{
    public class FeedbackScreenContext: Context, UiData.IModelReference
    {
	    private readonly UiData.Property<System.String> _privateEmailProperty = new UiData.Property<System.String>();
	    public UiData.Property<System.String> EmailProperty
	    {
		    get 
		    {
			    return _privateEmailProperty;
		    }
	    }

	    public System.String Email
	    {
		    get 
		    {
			    return EmailProperty.GetValue();
		    }

		    set 
		    {
			    EmailProperty.SetValue(value);
		    }
	    }
	    private readonly UiData.Property<System.String> _privateSubjectProperty = new UiData.Property<System.String>();
	    public UiData.Property<System.String> SubjectProperty
	    {
		    get 
		    {
			    return _privateSubjectProperty;
		    }
	    }

	    public System.String Subject
	    {
		    get 
		    {
			    return SubjectProperty.GetValue();
		    }

		    set 
		    {
			    SubjectProperty.SetValue(value);
		    }
	    }
	    private readonly UiData.Property<System.String> _privateMessageProperty = new UiData.Property<System.String>();
	    public UiData.Property<System.String> MessageProperty
	    {
		    get 
		    {
			    return _privateMessageProperty;
		    }
	    }

	    public System.String Message
	    {
		    get 
		    {
			    return MessageProperty.GetValue();
		    }

		    set 
		    {
			    MessageProperty.SetValue(value);
		    }
	    }

	    public object Model { get; set; }
    } 

    public class FeedbackScreen : MonoBehaviour
    {
        [SerializeField]
        private Image _captionOutline;
        [SerializeField]
        private Image _messageOutline;
        [SerializeField]
        private Image _emailOutline;

        /// <summary>
        /// Alpha used for an outline that flags a bad field, while valid fields get alpha 0. The
        /// outline keeps the RGB already set on the Image, and only the alpha changes.
        /// </summary>
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _outlinesAlpha = 0.25f;

        [Dependency]
        private MRGS _mrgs;
        [Dependency]
        private PestelLib.UI.Gui _gui;
        [Dependency]
        private RequestQueue _requestQueue;

        private FeedbackScreenContext _viewModel;

        private void Awake()
        {
            _viewModel = new FeedbackScreenContext() { Model = this };
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);
        }

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        [BindableMethod]
        public void GoBack()
        {
            _gui.Close(gameObject);
        }

        [BindableMethod]
        public void Send()
        {
            bool success = true;
            UpdateOutline(_captionOutline, _viewModel.Subject, ref success);
            UpdateOutline(_messageOutline, _viewModel.Message, ref success);
            // Email is checked last and with isEmail set, so its format check runs only if the
            // subject and message were both non-empty.
            UpdateOutline(_emailOutline, _viewModel.Email, ref success, true);

            if (success)
            {
                // The response callback does nothing, and the screen closes right after the
                // request is queued, so the outcome of the request is never shown.
                _requestQueue.SendRequest(new S.Request() { 
                    SendFeedback = new S.SendFeedback() 
                    { 
                        caption = _viewModel.Subject, 
                        description = _viewModel.Message, 
                        email = _viewModel.Email 
                    }}, 
                    (resp, data) => { }
                );
                _gui.Close(gameObject);
            }
        }

        private void UpdateOutline(Image outline, string message, ref bool success, bool isEmail = false)
        {
            // Null or empty input fails the field and clears success. A non-empty field is
            // unmarked, but it never sets success back to true, so one failure carries through
            // every later call in the same Send.
            if (string.IsNullOrEmpty(message))
            {
                outline.color = new Color(outline.color.r, outline.color.g, outline.color.b, _outlinesAlpha);
                success = false;
            } else
            {
                outline.color = new Color(outline.color.r, outline.color.g, outline.color.b, 0.0f);
            }
            if (isEmail)
            {
                // Because success is shared, an earlier failed field skips this format check. For
                // example, an empty subject with the email "abc" leaves the email outline hidden,
                // because "abc" is non-empty and the regex is never tried.
                if (success)
                {
                    if(!CheckEmail(message))
                    {
                        outline.color = new Color(outline.color.r, outline.color.g, outline.color.b, _outlinesAlpha);
                        success = false;
                    } else
                    {
                        outline.color = new Color(outline.color.r, outline.color.g, outline.color.b, 0.0f);
                    }
                }                
            }
        }

        private bool CheckEmail(string email)
        {
            // Accepts a local part made of letters, digits and the listed symbols, then an @, then
            // dot-separated labels of letters, digits and hyphens. "a@b" passes, while "a@b."
            // fails because a dot needs a label after it, and "a b@c" fails because of the space.
            Regex regex = new Regex(@"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9-]+(?:\.[a-zA-Z0-9-]+)*$");
            return regex.IsMatch(email);
        }
    }
}
