/*
 * Runs a list of validation rules against a target and collects their errors and warnings in one
 * ValidationResult. Validator.Validate creates a fresh result, hands it to each rule through the
 * internal Result property and then calls the rule's Validate. Rules therefore report through
 * AddError and AddWarning instead of returning anything. An exception thrown by a rule becomes an
 * error message, and the remaining rules still run.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX
{
    public class ValidationResult<TargetType>
    {
        public void AddError(string txt)
        {
            var error = new Message(txt);
            this.Errors.Add(error);
        }

        public TargetType Target { get; set; }

        public IList<Message> Warnings { get; private set; }

        public IList<Message> Errors { get; private set; }

        /// <summary>
        /// Only errors count; a result holding warnings alone reports false.
        /// </summary>
        public bool HasErrors
        {
            get { return this.Errors.Any(); }
        }

        public ValidationResult(TargetType target)
        {
            this.Errors = new List<Message>();
            this.Warnings = new List<Message>();
            this.Target = target;
        }

        public class Message
        {
            public string Text { get; set; }

            public Message(string text)
            {
                Text = text;
            }

            public override string ToString()
            {
                return Text;
            }
        }
    }


    public abstract class ValidationRule<TargetType>
    {
        public abstract void Validate(TargetType target);

        /// <summary>
        /// Set by Validator.Validate just before each rule runs; AddError and AddWarning
        /// dereference it, so they fail if a rule is used outside that call.
        /// </summary>
        internal ValidationResult<TargetType> Result { get; set; }

        protected void AddError(string text)
        {
            var error = new ValidationResult<TargetType>.Message(text);
            this.Result.Errors.Add(error);
        }

        protected void AddWarning(string text)
        {
            var error = new ValidationResult<TargetType>.Message(text);
            this.Result.Warnings.Add(error);
        }
    }

    public class Validator<TargetType>
    {

        private ValidationResult<TargetType> _result;

        public TargetType Target { get; set; }

        public IUserInteraction UserInteraction { get; set; }

        public IList<ValidationRule<TargetType>> Rules { get; set; }

        public Validator()
            : this(null)
        {
        }

        public Validator(IUserInteraction userInteraction)
        {
            this.UserInteraction = userInteraction;
            this.Rules = new List<ValidationRule<TargetType>>();
        }

        public virtual ValidationResult<TargetType> Validate(TargetType target)
        {
            Target = target;
            // Each call replaces _result and the Target property, and both stay set on the
            // instance after the call returns.
            this._result = new ValidationResult<TargetType>(Target);

            foreach (var rule in Rules)
            {
                try
                {
                    rule.Result = this._result;
                    rule.Validate(target);
                }
                catch (System.Exception exc)
                {
                    // Errors the rule added before throwing stay in the result alongside this
                    // message.
                    var message = new ValidationResult<TargetType>.Message("Fatal validation error: " + exc.Flatten());
                    this._result.Errors.Add(message);
                }
            }

            return _result;
        }
    }
}
