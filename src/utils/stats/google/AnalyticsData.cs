using System;
using System.Collections.Generic;
using System.Windows;

namespace ixberia.utils.stats.google
{
    /// <summary>
    /// Object passed to the tracker, includes destination URI, referrers etc
    /// </summary>
    public class AnalyticsData
    {
        private readonly Dictionary<string, string> _customProperties;

        /// <summary>
        /// The dictionary is created here and only exposed through a getter, so CustomProperties is
        /// never null.
        /// </summary>
        public AnalyticsData()
        {
            _customProperties = new Dictionary<string, string>();
        }

        /// <summary>
        /// The uri of the fake page
        /// </summary>
        public Uri DocumentUri;

        /// <summary>
        /// The referrer text
        /// </summary>
        public string Referrer;

        /// <summary>
        /// Text describing the page title
        /// </summary>
        public string PageTitle;

        /// <summary>
        /// Screen resolution in the format width x height e.g. 800x600
        /// </summary>
        public Size ScreenResolution;

        /// <summary>
        /// Host name of the site
        /// </summary>
        public string Host;

        /// <summary>
        /// File path of fake page
        /// </summary>
        public string RequestedPath;

        /// <summary>
        /// Language the client should view the site in
        /// </summary>
        public string Language;

        /// <summary>
        /// Description of the client viewing the page e.g. Nokia 6300
        /// </summary>
        public string UserAgent;

        /// <summary>
        /// Optional parameters
        /// </summary>
        public Dictionary<string, string> CustomProperties
        {
            get { return _customProperties; }
        }
    }

    /// <summary>
    /// Object used to send an event to analytics instead of a pageview. Use to group similar usage information together, e.g. onscreen controls etc (i.e. highlight
    /// detailed areas when using pageview using different filenames is too simple)
    /// <para> </para>
    /// <para>Category/label/summary hierarchy is as follows: CATEGORY is the generic name for the control. ACTION describes what is to be done with the control. Value is a numerical representation
    /// of the event. Label describes the specific control which is used </para>
    /// <para> </para>
    /// <para>e.g. OnScreenControls >> Show >> Camera [click show to show the cameraphone]</para>
    /// <para> </para>
    /// <para>Using <see cref="AnalyticsEventData"/>(OnScreenControls, Show, Camera) would show the percentages of the 6 types of screen available. </para>
    /// <para> </para>
    /// <para> ES</para>
    /// <para>Category:OnScreenControls</para>
    /// <para>Action:Toggle</para>
    /// <para> Label:</para>
    /// <para> -Value has been toggled</para>
    /// <para>-Green</para>
    /// <para>-Blue</para>
    /// <para>-Yellow</para>
    /// <para> -Knob </para>
    /// <para>-DPad</para>
    /// <para>-Ball</para>
    /// </summary>
    public class AnalyticsEventData : AnalyticsData
    {
        /// <summary>
        /// Category, action and label must each be non-empty; the private setters throw
        /// ArgumentNullException otherwise, even for an empty string.
        /// </summary>
        public AnalyticsEventData(string category, string action, string label)
        {
            Category = category;
            Action = action;
            Label = label;
        }

        /// <summary>
        /// Chains to the three-argument constructor so the string checks run first, then the value
        /// check.
        /// </summary>
        public AnalyticsEventData(string category, string action, string label, int value)
            : this(category, action, label)
        {
            Value = value;
        }

        private string _action;

        /// <summary>
        /// Action to describe event
        /// </summary>
        public string Action
        {
            get { return _action; }
            private set
            {
                if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("action");

                _action = value;
            }
        }

        private string _category;

        /// <summary>
        /// Category to describe event
        /// </summary>
        public string Category
        {
            get { return _category; }
            private set
            {
                if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("category");

                _category = value;
            }
        }

        private string _label;

        /// <summary>
        /// Label to describe event
        /// </summary>
        public string Label
        {
            get { return _label; }
            private set
            {
                if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("label");

                _label = value;
            }
        }

        /// <summary>
        /// Nullable so an event built without a value can be told apart from one whose value is
        /// zero.
        /// </summary>
        private int? _value;

        /// <summary>
        /// Does the event have a numerical value?
        /// </summary>
        public bool HasValue
        {
            // False for events made with the three-argument constructor.
            get { return _value.HasValue; }
        }

        /// <summary>
        /// Numerical value associated with the event e.g. volume of a control from 1 to 8
        /// </summary>
        public int Value
        {
            // Returns 0 when no value was given; check HasValue to tell that apart from a real 0.
            get { return (_value).GetValueOrDefault(); }
            private set
            {
                // Negative values throw; zero and above are accepted.
                if(value<0) throw new ArgumentOutOfRangeException("value");
                _value = value;
            }
        }
    }
}
