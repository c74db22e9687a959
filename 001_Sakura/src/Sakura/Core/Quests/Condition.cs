using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Sakura.Core.Quests
{
	/// <summary>
	/// A single entry in a quest's unlock list. It is either a comparison between two sides, a
	/// check that another quest is completed, or a grouping or Or token. Entries of each kind are
	/// serialized in the inspector and read by the quest instance that owns the list.
	/// </summary>
	[System.Serializable]
	public class Condition : CollapsableListItem
	{
		#region Types
		#region Enum Types
		/// <summary>
		/// Only Condition and QuestCompletedRequirement are ever evaluated. Or, OpenGroup,
		/// CloseGroup and Unspecified always evaluate to false and only affect the readable text.
		/// </summary>
		public enum EConditionCategory
        {
			/// <summary>
			/// Value that represents all unspecfied values.
			/// </summary>
			Unspecified,
			QuestCompletedRequirement,
			Condition,
			OpenGroup,
			CloseGroup,
			Or
		}

		/// <summary>
		/// Selects which set of fields is read. Numeric uses the numeric field types, while Bool,
		/// String and Char use the left and right field types.
		/// </summary>
		public enum EConditionType
		{
			Bool,
			/// <summary>
			/// This also encompasses two fields of different types.
			/// </summary>
			Numeric,
			String,
			Char
		}

		public enum EFieldType
		{
			Constant,
			Variable
		}
		#region Specific Types
		#region Bool Types
		/// <summary>
		/// With NoOtherCondition only the left bool is read, subscribed to and null checked.
		/// </summary>
		public enum EBooleanConditionType
        {
			NoOtherCondition,
			Equals,
			UnEquals,
		}
		#endregion
		#region Numeric Types
		/// <summary>
		/// The last four types compare the left side against a target stored by
		/// AttemptToInitializeStorage, not against the right side directly.
		/// </summary>
		public enum ENumericConditionType
		{
			Equals,
			UnEquals,
			IsGreaterThan,
			IsGreaterOrEqualThan,
			IsSmallerThan,
			IsSmallerOrEqualThan,
			IsIncreasedAtLeastBy,
			IsDecreasedAtLeastBy,
			IsAtLeastXTimesGreater,
			IsAtLeastXTimesSmaller
		}

		/// <summary>
		/// For two different types, using one.
		/// </summary>
		public enum ENumericFieldType
		{
			ConstantInt,
			ConstantFloat,
			ConstantDouble,
			VariableInt,
			VariableFloat,
			VariableDouble
		}

		/// <summary>
		/// Applied only to Variable numeric fields. For Constant fields it is ignored by the value
		/// getters.
		/// </summary>
		public enum ESecondaryNumericConditionType
        {
			NoExtraCondition,
			IncreasedBy,
			DecreasedBy,
			MultipliedBy,
			DividedBy,
			ModuloOf
        }
		#endregion
		#region String
		/// <summary>
		/// Kind of char field used as the right side of ContainsCharXTimes.
		/// </summary>
		public enum ESpecialStringFieldTypes
		{
			ConstantChar,
			VariableChar
		}
		public enum EStringConditionType
        {
			Equals,
			UnEquals,
			Contains,
			IsSubstringOf,
			ContainsCharXTimes,
			
		}
		#endregion
		#region Char
		public enum ECharConditionType
		{
			Equals,
			UnEquals
        }
		#endregion
		#endregion
		#endregion
		#endregion
		#region Variables
		[SerializeField]
		protected internal EConditionCategory _conditionCategory;

		[SerializeField]
		protected internal Color _conditionColor;

		/// <summary>
		/// The type of the condition.
		/// </summary>
		[SerializeField]
		protected internal EConditionType _conditionType;

		/// <summary>
		/// Indicates the type of field that is indicated by the left field name.
		/// </summary>
		[SerializeField]
		protected internal EFieldType _leftFieldType;

		/// <summary>
		/// Indicates the type of field that is indicated by the right field name.
		/// </summary>
		[SerializeField]
		protected internal EFieldType _rightFieldType;

		/// <summary>
		/// Indicates the quest that is the pre quest requirement for unlocking this quest.
		/// </summary>
		[SerializeField]
		protected internal QuestSO _questPreRequirement;
		#region Boolean Condition
		/// <summary>
		/// The chosen type of boolean condition.
		/// The boolean condition determines the way in which
		/// the condition evaluates the boolean variables involved.
		/// </summary>
		/// <remarks>
		/// The exact way in which each of these conditions goes
		/// will be defined in the documentation.
		/// </remarks>
		[SerializeField]
		protected internal EBooleanConditionType _booleanConditionType;

		/// <summary>
		/// The left boolean variable field. 
		/// Evaluated for every boolean condition type.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraBool _leftBoolVariableField;

		/// <summary>
		/// Indicates whether the left boolean variable is supposed to be negated before carrying
		/// out the condition.
		/// </summary>
		[SerializeField]
		protected internal bool _leftBoolConditionIsNegated;

		/// <summary>
		/// The right boolean variable field.
		/// Evaluated for boolean conditions that possess a right side, 
		/// such as equals and unequals.
		/// Ignored when no other condition is chosen.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraBool _rightBoolVariableField;

		/// <summary>
		/// Indicates whether the right boolean variable is supposed to be negated before carrying
		/// out the condition.
		/// </summary>
		[SerializeField]
		protected internal bool _rightBoolConditionIsNegated;
		#endregion
		#region Numeric Condition
		#region Condition
		/// <summary>
		/// Indicates the type of condition between two numeric values.
		/// </summary>
		[SerializeField]
		protected internal ENumericConditionType _numericConditionType;
		/// <summary>
		/// Indicates the secondary numeric condition type for the left field,
		/// to a more expressive condition if left and/or right may get subtracted or added by floats/ints.
		/// </summary>
		[SerializeField]
		protected internal ESecondaryNumericConditionType _secondaryLeftNumericConditionType;
		/// <summary>
		/// Indicates the secondary numeric condition type for the right field,
		/// to a more expressive condition if left and/or right may get subtracted or added by floats/ints.
		/// </summary>
		[SerializeField]
		protected internal ESecondaryNumericConditionType _secondaryRightNumericConditionType;

		/// <summary>
		/// The numeric field type of the left field.
		/// </summary>
		[SerializeField]
		protected internal ENumericFieldType _numericLeftFieldType;

		/// <summary>
		/// The numeric field type of the right field.
		/// </summary>
		[SerializeField]
		protected internal ENumericFieldType _numericRightFieldType;
		#endregion
		#region Threshold and Temporary Storage values for Is Increased By, IsDecreased By, IsAt Least XTimes Smaller
		/// <summary>
		/// Tolerance used by numeric Equals, and by the or-equal comparisons built on it, whenever
		/// a side is not an int. The test is strict, so a threshold of 0 means the tolerant Equals
		/// is never true.
		/// </summary>
		[SerializeField]
		protected internal float _acceptableErrorThreshold;

		//Integers.

		/// <summary>
		/// Storage for Integer conditions, in case predictions need to be made.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraInt _temporaryIntTargetStorage;

		/// <summary>
		/// Constant field for left side of condition.
		/// </summary>
		[SerializeField]
		protected internal int _leftIntConstantField;

		/// <summary>
		/// Value that can be used to increase or decrease the value obtained from the left field.
		/// </summary>
		[SerializeField]
		protected internal int _leftIntOptionalFactor;

		/// <summary>
		/// A variable field for left side of condition.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraInt _leftIntVariableField;

		/// <summary>
		/// Constant field for the right side of condition.
		/// </summary>
		[SerializeField]
		protected internal int _rightIntConstantField;

		/// <summary>
		/// Value that can be used to increase or decrease the value obtained from the right field.
		/// </summary>
		[SerializeField]
		protected internal int _rightIntOptionalFactor;

		/// <summary>
		/// A variable field for left side of condition.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraInt _rightIntVariableField;

		//Floats.

		/// <summary>
		/// Storage for Float conditions, in case predictions need to be made.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraFloat _temporaryFloatTargetStorage;

		/// <summary>
		/// Constant field for left side of condition.
		/// </summary>
		[SerializeField]
		protected internal float _leftFloatConstantField;

		/// <summary>
		/// Value that can be used to increase or decrease the value obtained from the left field.
		/// </summary>
		[SerializeField]
		protected internal float _leftFloatOptionalFactor;

		/// <summary>
		/// A variable field for left side of condition.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraFloat _leftFloatVariableField;

		/// <summary>
		/// Constant field for the right side of condition.
		/// </summary>
		[SerializeField]
		protected internal float _rightFloatConstantField;

		/// <summary>
		/// Value that can be used to increase or decrease the value obtained from the right field.
		/// </summary>
		[SerializeField]
		protected internal float _rightFloatOptionalFactor;

		/// <summary>
		/// A variable field for left side of condition.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraFloat _rightFloatVariableField;

		//Doubles.

		/// <summary>
		/// Storage for Double conditions, in case predictions need to be made.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraDouble _temporaryDoubleTargetStorage;

		/// <summary>
		/// Constant field for left side of condition.
		/// </summary>
		[SerializeField]
		protected internal double _leftDoubleConstantField;

		/// <summary>
		/// Value that can be used to increase or decrease the value obtained from the left field.
		/// </summary>
		[SerializeField]
		protected internal double _leftDoubleOptionalFactor;

		/// <summary>
		/// A variable field for left side of condition.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraDouble _leftDoubleVariableField;

		/// <summary>
		/// Constant field for the right side of condition.
		/// </summary>
		[SerializeField]
		protected internal double _rightDoubleConstantField;

		/// <summary>
		/// Value that can be used to increase or decrease the value obtained from the right field.
		/// </summary>
		[SerializeField]
		protected internal double _rightDoubleOptionalFactor;

		/// <summary>
		/// A variable field for left side of condition.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraDouble _rightDoubleVariableField;
		#endregion
		#endregion
		#region String
		[SerializeField]
		protected internal EStringConditionType _stringConditionType;

		/// <summary>
		/// Type of field involved in left side when special secondary fields are needed.
		/// Applies for ContainsCharXTimes condition.
		/// </summary>
		[SerializeField]
		protected internal ESpecialStringFieldTypes _specialStringFieldType;

		/// <summary>
		/// Constant string field for left side.
		/// </summary>
		[SerializeField] 
		protected internal string _leftStringConstantField;

		/// <summary>
		/// Variable field for left side.
		/// </summary>
		[SerializeField] 
		protected internal LabellessSakuraString _leftStringVariableField;

		/// <summary>
		/// Constant string field fpr right side.
		/// </summary>
		[SerializeField]
		protected internal string _rightStringConstantField;

		/// <summary>
		/// Variable field for right side.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraString _rightStringVariableField;
		#endregion
		#region Char
		[SerializeField]
		protected internal ECharConditionType _charConditionType;

		/// <summary>
		/// Constant char field for left side.
		/// </summary>
		[SerializeField]
		protected internal char _leftCharConstantField;

		/// <summary>
		/// Variable field for left side.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraChar _leftCharVariableField;

		/// <summary>
		/// Constant char field fpr right side.
		/// </summary>
		[SerializeField]
		protected internal char _rightCharConstantField;

		/// <summary>
		/// Variable field for right side.
		/// </summary>
		[SerializeField]
		protected internal LabellessSakuraChar _rightCharVariableField;
		#endregion
		#endregion
		#region Methods
		#region Runtime
		#region Condition Fulfillment
		/// <summary>
		/// Indicates whether this condition is fulfilled.
		/// </summary>
		public virtual bool ConditionFulfilled => IsConditionFulfilled();

		/// <summary>
		/// Indicates whether the condition field types
		/// have not been assigned correctly.
		/// Not valid for Post Quest Requirements.
		/// </summary>
		public bool ConditionFieldTypesAreInvalid =>
			//If both are constant.
			BothSidesAreConstants && 
			//And it's not only a condition being checked.
			_conditionType != EConditionType.Bool &&
			//And is a condition and not a pre-requirement.
			_conditionCategory == EConditionCategory.Condition;

		/// <summary>
		/// Indicates whether any of the fields meant to increase or decrease by a number in order
		/// to make predictions are also 0.
		/// This would mean that the condition has been used incorrectly, and 
		/// will never be true.
		/// Not valid for Post Quest Requirements.
		/// </summary>
		public bool NumericExtraConditionIsInvalid
        {
			get
            {
				//Only a valid error if this is a numeric condition being specified.
				//Is not the case for Post Quest Requirement, in which case it would return false.
				if (_conditionType != EConditionType.Numeric || _conditionCategory != EConditionCategory.Condition)
					return false;

				// Only Variable sides are checked. Constant sides never have their factor applied,
				// so a zero factor on them has no effect.
				bool conditionIsInvalid = false;

				//Checking left side.
				if (_secondaryLeftNumericConditionType != ESecondaryNumericConditionType.NoExtraCondition)
				{
					//Switch depending of left type of variable being compared.
					//If the final variable is identical to the variable being compared, the condition is redundant, and will return
					//true for every statement.
					//Not checked for constants, due to the fact that the generalization has already happened through
					//the secondary factors.
					//Only check for more than 0 because increment with -, can give you negative values. (Negative index when using arrays).
					switch (_numericLeftFieldType)
					{
						//If comparing to ints, and the optional factors used for increments are 0, that is,
						//are not being used, the condition is invalid.
						case ENumericFieldType.VariableInt:
							// A zero int factor makes IncreasedBy and DecreasedBy leave the value
							// unchanged, MultipliedBy yield 0, and DividedBy or ModuloOf throw
							// DivideByZeroException.
							conditionIsInvalid = _leftIntOptionalFactor == 0;
							break;
						//If comparing to floats, and the optional factors used for increments are within rounding errors
						//range, that is, are not being used, the condition is invalid.
						case ENumericFieldType.VariableFloat:
							// The left side counts float and double factors below 0.000001 in
							// magnitude as zero.
							conditionIsInvalid = Math.Abs(_leftFloatOptionalFactor) < 0.000001;
							break;
						//Same as float.
						case ENumericFieldType.VariableDouble:
							conditionIsInvalid = Math.Abs(_leftDoubleOptionalFactor) < 0.000001;
							break;
						//Any other case shouldn't happen. This check won't be made on field types of none of the above.
					}
				}

				//Returns true immediately if left is invalid, to avoid non-necessary checks.
				if (conditionIsInvalid)
					return true;

				//Checking right side.
				if (_secondaryRightNumericConditionType != ESecondaryNumericConditionType.NoExtraCondition)
				{
					switch (_numericRightFieldType)
					{
						//If comparing to ints, and the optional factors used for increments are 0, that is,
						//are not being used, the condition is invalid.
						case ENumericFieldType.VariableInt:
							conditionIsInvalid = _rightIntOptionalFactor == 0;
							break;
						//If comparing to floats, and the optional factors used for increments are within rounding errors
						//range, that is, are not being used, the condition is invalid.
						case ENumericFieldType.VariableFloat:
							// The right side counts float and double factors below 0.00001 in
							// magnitude as zero. This cutoff differs from the left side's.
							conditionIsInvalid = Math.Abs(_rightFloatOptionalFactor) < 0.00001;
							break;
						//Same as float.
						case ENumericFieldType.VariableDouble:
							conditionIsInvalid = Math.Abs(_rightDoubleOptionalFactor) < 0.00001;
							break;
					}
				}

				return conditionIsInvalid;
			}
        }

		/// <summary>
		/// Inidicates whether both sides are constants, such as 
		/// possibly having a value defined by a field - however,
		/// not being a variable.
		/// </summary>
		protected internal bool BothSidesAreConstants
		{
			get
			{
                // For Numeric, only the numeric field types decide constness, and the generic left
                // and right field types are ignored.
                if (_conditionType == EConditionType.Numeric)
				{
                    bool isLeftConstant =
                        _numericLeftFieldType == ENumericFieldType.ConstantInt ||
                        _numericLeftFieldType == ENumericFieldType.ConstantFloat ||
                        _numericLeftFieldType == ENumericFieldType.ConstantDouble;
                    bool isRightConstant =
                        _numericRightFieldType == ENumericFieldType.ConstantInt ||
                        _numericRightFieldType == ENumericFieldType.ConstantFloat ||
                        _numericRightFieldType == ENumericFieldType.ConstantDouble;

                    return isLeftConstant && isRightConstant;
				}                
                // Bool conditions are also routed here, but ConditionFieldTypesAreInvalid excludes
                // Bool, so this result does not block them.
                return _leftFieldType == EFieldType.Constant && _rightFieldType == EFieldType.Constant;
            }
		}

		/// <summary>
		/// Indicates whether the numeric condition uses the threshold for making predictions.
		/// </summary>
		protected internal bool NumericConditionUsesThreshold
		{
			get
			{
				bool rightSideIsInt =
						_numericRightFieldType == ENumericFieldType.ConstantInt ||
						_numericRightFieldType == ENumericFieldType.VariableInt;
				bool leftSideIsInt =
						_numericLeftFieldType == ENumericFieldType.ConstantInt ||
						_numericLeftFieldType == ENumericFieldType.VariableInt;

				// The int-only path is taken only when both sides are int. Example: a VariableInt
				// left side against a ConstantFloat right side goes through the double path and
				// uses the threshold.
				return !(rightSideIsInt && leftSideIsInt);
            }
		}
		#endregion
		#region Subscription
		/// <summary>
		/// Subscribes the owning quest instance to every variable this condition reads. The
		/// dictionary counts, per variable ID, how many conditions of that instance read the
		/// variable, so each handler is attached only once.
		/// </summary>
		public void SubscribeToValueChanges(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance reference)
		{
			//Quest Completed Requirement
			if(_conditionCategory == EConditionCategory.QuestCompletedRequirement)
			{
				// Quest requirements listen to the required quest's progress, which is an int
				// variable. A null _questPreRequirement throws here.
				if(AttemptToSubscribe(ref variablesSubscribedTo, _questPreRequirement.iD))
					_questPreRequirement.questProgress.Instance.ValueHasChanged += reference.SubscriptionToValueChange_Int;

				// A quest requirement has no comparison fields, so the type switch below is
				// skipped.
				return;
			}

			// The field choice here has to match UnSubscribeToValueChanges exactly, or the counts
			// drift and handlers stay attached or are removed early.
			switch (_conditionType)
			{
				case EConditionType.Bool:
					SubscribeToValueChanges_Bool(ref variablesSubscribedTo, reference);
					break;
				case EConditionType.String:
					SubscribeToValueChanges_String(ref variablesSubscribedTo, reference);
					break;
				case EConditionType.Char:
					SubscribeToValueChanges_Char(ref variablesSubscribedTo, reference);
					break;
				case EConditionType.Numeric:
					SubscribeToValueChanges_Numeric(ref variablesSubscribedTo, reference);
					break;
			}
        }

		/// <summary>
		/// Attempts to keep track of subscriptions, based on variables ID. 
		/// Returns true if the variable may subscribe to the changes of the variable, false if a previous,
		/// condition has already subscribed to it.
		/// </summary>
		private bool AttemptToSubscribe(ref Dictionary<string, int> variablesSubscribedTo, string ID)
		{
			//Initializes dictionary if necessary.
			if (!variablesSubscribedTo.ContainsKey(ID))
				variablesSubscribedTo.Add(ID, 0);

			//Increments amount of conditions subscribed to the variable.
			variablesSubscribedTo[ID]++;

			//If this is the only condition subscribed to the variable, returns true.
			if (variablesSubscribedTo[ID] == 1)
				return true;
			//If not, returns false.
			else return false;
        }

		/// <summary>
		/// Bool sides are always treated as variables, with no check of the left and right field
		/// types.
		/// </summary>
		private void SubscribeToValueChanges_Bool(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toSubscribe)
		{
			// Reading .ID requires the field object to exist. A null field throws before any
			// counting happens.
			if (AttemptToSubscribe(ref variablesSubscribedTo, _leftBoolVariableField.ID) )
				_leftBoolVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Bool;

            // The short-circuit skips counting the right ID when there is no right side.
            // UnSubscribeToValueChanges_Bool applies the same rule, so the counts stay balanced.
            if (_booleanConditionType != EBooleanConditionType.NoOtherCondition &&
				AttemptToSubscribe(ref variablesSubscribedTo, _rightBoolVariableField.ID))
				_rightBoolVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Bool;
		}

		private void SubscribeToValueChanges_String(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toSubscribe)
		{
			//Checks for left field being variable.
			if (_leftFieldType == EFieldType.Variable && AttemptToSubscribe(ref variablesSubscribedTo, _leftStringVariableField.ID))
				_leftStringVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_String;
			//Checks for right field being variable.
			if (_rightFieldType == EFieldType.Variable && AttemptToSubscribe(ref variablesSubscribedTo, _rightStringVariableField.ID))
                _rightStringVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_String;
			//Checks for the counted char being variable.
			if (UsesRightCharVariable && AttemptToSubscribe(ref variablesSubscribedTo, _rightCharVariableField.ID))
				_rightCharVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Char;
        }

		private void SubscribeToValueChanges_Char(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toSubscribe)
		{
			//Checks for left side being variable.
			if (_leftFieldType == EFieldType.Variable)
			{
				//Attempts to register left side.
				if(AttemptToSubscribe(ref variablesSubscribedTo, _leftCharVariableField.ID))
					_leftCharVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Char;
			}
			//Checks for right side being variable.
			if (_rightFieldType == EFieldType.Variable)
			{
				//Attempts to register right side.
				if (AttemptToSubscribe(ref variablesSubscribedTo, _rightCharVariableField.ID))
					_rightCharVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Char;
			}
		}

		/// <summary>
		/// Constant numeric types fall through to default and are not counted.
		/// </summary>
		private void SubscribeToValueChanges_Numeric(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toSubscribe)
		{
			//Checks for left side being variable.
			switch (_numericLeftFieldType)
			{
                case ENumericFieldType.VariableInt:
					if (AttemptToSubscribe(ref variablesSubscribedTo, _leftIntVariableField.ID))
						_leftIntVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Int;
                    break;
                case ENumericFieldType.VariableFloat:
                    if (AttemptToSubscribe(ref variablesSubscribedTo, _leftFloatVariableField.ID))
                        _leftFloatVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Float;
                    break;
                case ENumericFieldType.VariableDouble:
                    if (AttemptToSubscribe(ref variablesSubscribedTo, _leftDoubleVariableField.ID))
                        _leftDoubleVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Double;
                    break;
                default:
                    break;
            }
            //Checks for right side being variable.
            switch (_numericRightFieldType)
            {
                case ENumericFieldType.VariableInt:
                    if (AttemptToSubscribe(ref variablesSubscribedTo, _rightIntVariableField.ID))
                        _rightIntVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Int;
                    break;
                case ENumericFieldType.VariableFloat:
                    if (AttemptToSubscribe(ref variablesSubscribedTo, _rightFloatVariableField.ID))
                        _rightFloatVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Float;
                    break;
                case ENumericFieldType.VariableDouble:
                    if (AttemptToSubscribe(ref variablesSubscribedTo, _rightDoubleVariableField.ID))
                        _rightDoubleVariableField.Instance.ValueHasChanged += toSubscribe.SubscriptionToValueChange_Double;
                    break;
                default:
                    break;
            }
        }

		/// <summary>
		/// Attempts to unsubscribe, returns true if it's the last condition from the referenced
		/// quest instance attempting to do so, returning false otherwise.
		/// </summary>
		private bool AttemptToUnSubscribe(ref Dictionary<string, int> variablesSubscribedTo, string ID)
        {
			//A missing key indicates that the variable hasn't subscribed.
			if (variablesSubscribedTo.ContainsKey(ID))
			{
				// The key stays in the dictionary at 0. A later subscribe raises it to 1 and
				// reattaches the handler. Example: with two conditions on one ID, unsubscribing
				// takes the count from 2 to 1 and returns false, then from 1 to 0 and returns
				// true.
				variablesSubscribedTo[ID]--;

				//Returns true if last condition from this quest instance is attempting to unsubscribe.
				if (variablesSubscribedTo[ID] == 0)
					return true;
			}

			// An ID that was never counted returns false, so no handler is removed for it.
			return false;
        }

		/// <summary>
		/// Mirrors SubscribeToValueChanges. It has to be called with the same field configuration
		/// that was used to subscribe.
		/// </summary>
		public void UnSubscribeToValueChanges(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toUnSubscribe)
		{
			//Quest Completed Requirement.
			if(_conditionCategory == EConditionCategory.QuestCompletedRequirement)
			{
				if(AttemptToUnSubscribe(ref variablesSubscribedTo, _questPreRequirement.iD))
					_questPreRequirement.questProgress.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Int;
				return;
			}

			switch (_conditionType)
			{
				case EConditionType.Bool:
					UnSubscribeToValueChanges_Bool(ref variablesSubscribedTo, toUnSubscribe);
					break;
				case EConditionType.String:
					UnSubscribeToValueChanges_String(ref variablesSubscribedTo, toUnSubscribe);
					break;
				case EConditionType.Char:
					UnSubscribeToValueChanges_Char(ref variablesSubscribedTo, toUnSubscribe);
					break;
				case EConditionType.Numeric:
					UnSubscribeToValueChanges_Numeric(ref variablesSubscribedTo, toUnSubscribe);
					break;
			}
		}

		private void UnSubscribeToValueChanges_Bool(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toUnSubscribe)
        {
			if (AttemptToUnSubscribe(ref variablesSubscribedTo, _leftBoolVariableField.ID))
				_leftBoolVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Bool;

			// Same short-circuit as when subscribing, so the right ID is only decremented when it
			// was counted.
			if (_booleanConditionType != EBooleanConditionType.NoOtherCondition
				&& AttemptToUnSubscribe(ref variablesSubscribedTo, _rightBoolVariableField.ID))
				_rightBoolVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Bool;
        }

		private void UnSubscribeToValueChanges_String(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toUnSubscribe)
		{
			//Checks for left field being variable.
			if (_leftFieldType == EFieldType.Variable && AttemptToUnSubscribe(ref variablesSubscribedTo, _leftStringVariableField.ID))
				_leftStringVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_String;
			//Checks for right field being variable.
			if (_rightFieldType == EFieldType.Variable && AttemptToUnSubscribe(ref variablesSubscribedTo, _rightStringVariableField.ID))
				_rightStringVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_String;
			//Checks for the counted char being variable.
			if (UsesRightCharVariable && AttemptToUnSubscribe(ref variablesSubscribedTo, _rightCharVariableField.ID))
				_rightCharVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Char;
		}

		private void UnSubscribeToValueChanges_Char(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toUnSubscribe)
		{
			//Checks for left side being variable.
			if (_leftFieldType == EFieldType.Variable)
			{
				//Attempts to unregister left side.
				if (AttemptToUnSubscribe(ref variablesSubscribedTo, _leftCharVariableField.ID))
					_leftCharVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Char;
			}
			//Checks for right side being variable.
			if (_rightFieldType == EFieldType.Variable)
			{
				//Attempts to unregister right side.
				if (AttemptToUnSubscribe(ref variablesSubscribedTo, _rightCharVariableField.ID))
					_rightCharVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Char;
			}
		}

		private void UnSubscribeToValueChanges_Numeric(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toUnSubscribe)
		{
			//Checks for left side being variable.
			switch (_numericLeftFieldType)
			{
				case ENumericFieldType.VariableInt:
					if (AttemptToUnSubscribe(ref variablesSubscribedTo, _leftIntVariableField.ID))
						_leftIntVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Int;
					break;
				case ENumericFieldType.VariableFloat:
					if (AttemptToUnSubscribe(ref variablesSubscribedTo, _leftFloatVariableField.ID))
						_leftFloatVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Float;
					break;
				case ENumericFieldType.VariableDouble:
					if (AttemptToUnSubscribe(ref variablesSubscribedTo, _leftDoubleVariableField.ID))
						_leftDoubleVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Double;
					break;
				default:
					break;
			}
			//Checks for right side being variable.
			switch (_numericRightFieldType)
			{
				case ENumericFieldType.VariableInt:
					if (AttemptToUnSubscribe(ref variablesSubscribedTo, _rightIntVariableField.ID))
						_rightIntVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Int;
					break;
				case ENumericFieldType.VariableFloat:
					if (AttemptToUnSubscribe(ref variablesSubscribedTo, _rightFloatVariableField.ID))
						_rightFloatVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Float;
					break;
				case ENumericFieldType.VariableDouble:
					if (AttemptToUnSubscribe(ref variablesSubscribedTo, _rightDoubleVariableField.ID))
						_rightDoubleVariableField.Instance.ValueHasChanged -= toUnSubscribe.SubscriptionToValueChange_Double;
					break;
				default:
					break;
			}
		}
		#endregion
		#endregion
		#region Editor
		#region Checks
		/// <summary>
		/// Checks if the condition has any null variables, used for warning.
		/// Same as for IsConditionFulfilled, would throw an exception but
		/// Null Pointer Dereference is not respected good practice.
		/// </summary>
		public bool Debug_HasNullVariables()
        {
			// For String and Char only Variable sides need a field. Constant sides are not
			// checked.
			bool leftIsAVariable = this._leftFieldType == EFieldType.Variable;
			bool rightIsAVariable = this._rightFieldType == EFieldType.Variable;

			switch (_conditionType)
			{
				case EConditionType.Bool:
					// The left bool field is always required, since both subscription and
					// evaluation read it.
					return _leftBoolVariableField.Debug_IsNull ||
						//Right variable field may be null if no other condition.
						(_rightBoolVariableField.Debug_IsNull && _booleanConditionType != EBooleanConditionType.NoOtherCondition);
				case EConditionType.String:
					return (leftIsAVariable && _leftStringVariableField.Debug_IsNull) ||
						(rightIsAVariable && _rightStringVariableField.Debug_IsNull) ||
						(UsesRightCharVariable && _rightCharVariableField.Debug_IsNull);
				case EConditionType.Char:
					return (leftIsAVariable && _leftCharVariableField.Debug_IsNull) ||
						(rightIsAVariable && _rightCharVariableField.Debug_IsNull);
				case EConditionType.Numeric:
					// Constant numeric sides leave isNull false, because both switches fall to
					// their defaults.
					bool isNull = false;

					switch (_numericLeftFieldType)
					{
						case ENumericFieldType.VariableInt:
							isNull = _leftIntVariableField.Debug_IsNull;
							break;
						case ENumericFieldType.VariableFloat:
							isNull = _leftFloatVariableField.Debug_IsNull;
							break;
						case ENumericFieldType.VariableDouble:
							isNull = _leftDoubleVariableField.Debug_IsNull;
							break;
						default:
							break;
					}

					//If left is null, returns true without checking right side.
					if (isNull) return true;

					switch (_numericRightFieldType)
					{
						case ENumericFieldType.VariableInt:
							isNull = _rightIntVariableField.Debug_IsNull;
							break;
						case ENumericFieldType.VariableFloat:
							isNull = _rightFloatVariableField.Debug_IsNull;
							break;
						case ENumericFieldType.VariableDouble:
							isNull = _rightDoubleVariableField.Debug_IsNull;
							break;
						default:
							break;
					}
					//Returns true here if right is also null, false if not.
					return isNull;
			}

			// Only reached for an undefined condition type. Quest requirements that reach this
			// method are checked through their condition type fields, not through the quest
			// reference.
			return false;
		}

		/// <summary>
		/// Checks if the condition has any null quest reference, used for warning.
		/// Same as for IsConditionFulfilled, would throw an exception but
		/// Null Pointer Dereference is not respected good practice.
		/// </summary>
		public bool Debug_HasNullQuestReference => _questPreRequirement == null;
		#endregion
		#endregion
		#region Condition Fulfillment
		/// <summary>
		/// Checks if the condition is fulfilled, returns true if it is,
		/// false if not.
		/// </summary>
		protected internal bool IsConditionFulfilled()
		{
			//First checks for Quest Completed Requirement, which uses a completely different checking process.
			if(_conditionCategory == EConditionCategory.QuestCompletedRequirement)
			{
				// Handled first because a quest requirement uses none of the comparison fields. A
				// null reference throws here, and Debug_HasNullQuestReference reports that case.
				return _questPreRequirement.QuestHasBeenCompleted;
			}
			//If this Condition is not a condition or a completed quest pre-requirement, returns false by default.
			if(_conditionCategory != EConditionCategory.Condition)
			{
				// Or, group tokens and Unspecified evaluate to false. Their logical meaning is
				// applied outside this class.
				return false;
			}
			//Then, makes sure that this condition is not invalid.
			if (ConditionFieldTypesAreInvalid)
			{
				// A comparison of two constants has a fixed result, so it is rejected and
				// evaluates to false rather than being computed.
				return false;
			}

			//Depending on the types, returns whether the condition is fulfilled.
			switch (_conditionType)
			{
				// Bool is never rejected by the check above, because ConditionFieldTypesAreInvalid
				// excludes it.
				case EConditionType.Bool:
					return CheckBooleanCondition();
				case EConditionType.Numeric:
					return CheckNumericCondition();
				case EConditionType.Char:
					return CheckCharCondition();
				case EConditionType.String:
					return CheckStringCondition();
			}

			//Returns false in case no valid type, throwing new exception seems excessive.
			return false;
		}

		/// <summary>
		/// Checks whether the boolean condition is fulfilled.
		/// </summary>
		protected internal bool CheckBooleanCondition()
		{
			//Evaluates the chosen type of Boolean condition.
			switch (_booleanConditionType)
			{
				case EBooleanConditionType.NoOtherCondition:
					return CheckBooleanCondition_NoOtherCondition();
				case EBooleanConditionType.Equals:
					return CheckBooleanCondition_Equals();
				case EBooleanConditionType.UnEquals:
					return CheckBooleanCondition_UnEquals();					
			}
			return false;
		}

		protected internal bool CheckBooleanCondition_NoOtherCondition()
        {
			// Negation flips the value read. Example: a false variable with negation on evaluates
			// to true.
			return this._leftBoolConditionIsNegated ? !_leftBoolVariableField.LocalValue : _leftBoolVariableField.LocalValue;
        }

		protected internal bool CheckBooleanCondition_Equals()
        {
			// Compares the field objects to null. The NoOtherCondition path has no such check and
			// reads the left field directly.
			if (_leftBoolVariableField == null || _rightBoolVariableField == null)
				throw new NullReferenceException("Condition uses boolean variables but one side is yet to be assigned one.");

			//Evaluates both sides to their variables values, after taking into account negations.
			bool leftValue = this._leftBoolConditionIsNegated ? !_leftBoolVariableField.LocalValue : _leftBoolVariableField.LocalValue;
			//Evaluates both sides to their variables values, after taking into account negations.
			bool rightValue = this._rightBoolConditionIsNegated ? !_rightBoolVariableField.LocalValue : _rightBoolVariableField.LocalValue;

			//Returns the value of the comparison between these variables.
			return leftValue == rightValue;
        }

		protected internal bool CheckBooleanCondition_UnEquals()
        {
			//Unequals is just the opposite of equals.
			return !CheckBooleanCondition_Equals();
        }



		/// <summary>
		/// Null variables throw before any comparison, so a missing field is reported instead of
		/// producing a result.
		/// </summary>
		protected internal bool CheckNumericCondition()
        {
			CheckNumericCondition_CheckVariableFields();

			switch (_numericConditionType)
			{
				case ENumericConditionType.Equals:
					return CheckNumericCondition_Equals();
				case ENumericConditionType.UnEquals:
					return CheckNumericCondition_UnEquals();
				case ENumericConditionType.IsGreaterThan:
					return CheckNumericCondition_IsGreaterThan();
				case ENumericConditionType.IsGreaterOrEqualThan:
					return CheckNumericCondition_IsGreaterOrEqualThan();
				case ENumericConditionType.IsSmallerThan:
					return CheckNumericCondition_IsSmallerThan();
				case ENumericConditionType.IsSmallerOrEqualThan:
					return CheckNumericCondition_IsSmallerOrEqualThan();
				case ENumericConditionType.IsIncreasedAtLeastBy:
					return CheckNumericCondition_IsIncreasedAtLeastBy();
				case ENumericConditionType.IsDecreasedAtLeastBy:
					return CheckNumericCondition_IsDecreasedAtLeastBy();
				case ENumericConditionType.IsAtLeastXTimesSmaller:
					return CheckNumericCondition_IsAtLeastXTimesSmaller();
				case ENumericConditionType.IsAtLeastXTimesGreater:
					return CheckNumericCondition_IsAtLeastXTimesGreater();
				default:
					// An unknown comparison type evaluates to false without throwing.
					return false;
			}
        }

		protected internal void CheckNumericCondition_CheckVariableFields()
		{
			//Exception to be used when either side are null.
			NullReferenceException nullException = 
				new NullReferenceException("Condition uses numeric variables but one side is yet to be assigned one.");
            // Reused for the right side. That is sound because a true left result has already
            // thrown, so the right-side default leaves false.
            bool isNull = false;

			//Evaluates left side.
			switch (_numericLeftFieldType)
			{
				case ENumericFieldType.VariableInt:
					isNull = _leftIntVariableField.Debug_IsNull;
					break;
				case ENumericFieldType.VariableFloat:
					isNull = _leftFloatVariableField.Debug_IsNull;
					break;
				case ENumericFieldType.VariableDouble:
					isNull = _leftDoubleVariableField.Debug_IsNull;
					break;
				default:
					break;
			}
			if (isNull)
				throw nullException;

			//Evaluates right side.
			switch (_numericRightFieldType)
			{
				case ENumericFieldType.VariableInt:
					isNull = _rightIntVariableField.Debug_IsNull;
					break;
				case ENumericFieldType.VariableFloat:
					isNull = _rightFloatVariableField.Debug_IsNull;
					break;
				case ENumericFieldType.VariableDouble:
					isNull = _rightDoubleVariableField.Debug_IsNull;
					break;
				default:
					break;
			}
			if (isNull)
				throw nullException;
		}
		#region Extra comparison methods.
		/// <summary>
		/// Method to be used when both sides are either int/variable int.
		/// </summary>
		protected internal int CheckNumericCondition_GetLeftInt()
        {
			// Reached from the int-only path and from the double conversions. Calling it for a
			// non-int side throws.
			if (_numericLeftFieldType != ENumericFieldType.VariableInt && _numericLeftFieldType != ENumericFieldType.ConstantInt)
				throw new Exception("Condition - CheckNumericCondition_GetLeftInt - Attempted to get an int value for a numeric condition, when it doesn't use ints.");

			bool isConstant = _numericLeftFieldType == ENumericFieldType.ConstantInt;
			int value = isConstant ? _leftIntConstantField : _leftIntVariableField.LocalValue;

			#region Secondary Condition
			// Factors modify only variable values. Example: VariableInt 7 with DividedBy 2 gives
			// 3, because int division truncates toward zero. 7 with ModuloOf -2 gives 1, since the
			// result takes the sign of the left operand.
			if (!isConstant)
			{
                switch (_secondaryLeftNumericConditionType)
                {
                    case ESecondaryNumericConditionType.IncreasedBy:
                        value += _leftIntOptionalFactor;
                        break;
                    case ESecondaryNumericConditionType.DecreasedBy:
                        value -= _leftIntOptionalFactor;
						break;
					case ESecondaryNumericConditionType.MultipliedBy:
						value *= _leftIntOptionalFactor;
						break;
					case ESecondaryNumericConditionType.DividedBy:
						// An int factor of 0 throws DivideByZeroException here.
						// NumericExtraConditionIsInvalid flags that setup.
						value /= _leftIntOptionalFactor;
						break;
					case ESecondaryNumericConditionType.ModuloOf:
						value %= _leftIntOptionalFactor;
						break;
					default:
                        break;
                }
            }            
			#endregion
			return value;
        }
		protected internal float CheckNumericCondition_GetLeftFloat()
		{
			if (_numericLeftFieldType != ENumericFieldType.VariableFloat && _numericLeftFieldType != ENumericFieldType.ConstantFloat)
				throw new Exception("Condition - CheckNumericCondition_GetLeftFloat - Attempted to get an Float value for a numeric condition, when it doesn't use Floats.");

			bool isConstant = _numericLeftFieldType == ENumericFieldType.ConstantFloat;
			float value = isConstant ? _leftFloatConstantField : _leftFloatVariableField.LocalValue;

			#region Secondary Condition
			if (!isConstant)
			{
				switch (_secondaryLeftNumericConditionType)
				{
					case ESecondaryNumericConditionType.IncreasedBy:
						value += _leftFloatOptionalFactor;
						break;
					case ESecondaryNumericConditionType.DecreasedBy:
						value -= _leftFloatOptionalFactor;
						break;
					case ESecondaryNumericConditionType.MultipliedBy:
						value *= _leftFloatOptionalFactor;
						break;
					case ESecondaryNumericConditionType.DividedBy:
						// Float division by 0 does not throw. It yields infinity or NaN, which
						// then fails every comparison except not-equals.
						value /= _leftFloatOptionalFactor;
						break;
					case ESecondaryNumericConditionType.ModuloOf:
						value %= _leftFloatOptionalFactor;
						break;
					default:
						break;
				}
			}
			#endregion
			return value;
		}
		protected internal double CheckNumericCondition_GetLeftDouble()
		{
			if (_numericLeftFieldType != ENumericFieldType.VariableDouble && _numericLeftFieldType != ENumericFieldType.ConstantDouble)
				throw new Exception("Condition - CheckNumericCondition_GetLeftDouble - Attempted to get an Double value for a numeric condition, when it doesn't use Doubles.");

			bool isConstant = _numericLeftFieldType == ENumericFieldType.ConstantDouble;
			double value = isConstant ? _leftDoubleConstantField : _leftDoubleVariableField.LocalValue;

			#region Secondary Condition
			if (!isConstant)
			{
				switch (_secondaryLeftNumericConditionType)
				{
					case ESecondaryNumericConditionType.IncreasedBy:
						value += _leftDoubleOptionalFactor;
						break;
					case ESecondaryNumericConditionType.DecreasedBy:
						value -= _leftDoubleOptionalFactor;
						break;
					case ESecondaryNumericConditionType.MultipliedBy:
						value *= _leftDoubleOptionalFactor;
						break;
					case ESecondaryNumericConditionType.DividedBy:
						value /= _leftDoubleOptionalFactor;
						break;
					case ESecondaryNumericConditionType.ModuloOf:
						value %= _leftDoubleOptionalFactor;
						break;
					default:
						break;
				}
			}
			#endregion
			return value;
		}
        /// <summary>
        /// Promotes any side to double after its own type's arithmetic has been applied. Example: a
        /// float factor is applied in float precision before the widening.
        /// </summary>
        private double CheckNumericCondition_DoubleGetLeft()
        {
            //Makes comparison using the least accurate type being used.
            switch (_numericLeftFieldType)
            {
                case ENumericFieldType.ConstantInt:
                case ENumericFieldType.VariableInt:
                    return CheckNumericCondition_GetLeftInt();
                case ENumericFieldType.ConstantFloat:
                case ENumericFieldType.VariableFloat:
                    return CheckNumericCondition_GetLeftFloat();
                case ENumericFieldType.ConstantDouble:
                case ENumericFieldType.VariableDouble:
                    return CheckNumericCondition_GetLeftDouble();
                default:
                    // An out-of-range field type reads as 0 instead of throwing.
                    return 0d;
            }
        }

        protected internal int CheckNumericCondition_GetRightInt()
        {
            if (_numericRightFieldType != ENumericFieldType.VariableInt && _numericRightFieldType != ENumericFieldType.ConstantInt)
                throw new Exception("Condition - CheckNumericCondition_GetRightInt - Attempted to get an int value for a numeric condition, when it doesn't use ints.");

            bool isConstant = _numericRightFieldType == ENumericFieldType.ConstantInt;
			int value = isConstant ? _rightIntConstantField : _rightIntVariableField.LocalValue;

            #region Secondary Condition
            if (!isConstant)
            {
                switch (_secondaryRightNumericConditionType)
                {
                    case ESecondaryNumericConditionType.IncreasedBy:
                        value += _rightIntOptionalFactor;
                        break;
                    case ESecondaryNumericConditionType.DecreasedBy:
                        value -= _rightIntOptionalFactor;
						break;
					case ESecondaryNumericConditionType.MultipliedBy:
						value *= _rightIntOptionalFactor;
						break;
					case ESecondaryNumericConditionType.DividedBy:
						value /= _rightIntOptionalFactor;
						break;
					case ESecondaryNumericConditionType.ModuloOf:
						value %= _rightIntOptionalFactor;
						break;
					default:
                        break;
                }
            }
            #endregion
            return value;
        }
        protected internal float CheckNumericCondition_GetRightFloat()
        {
            if (_numericRightFieldType != ENumericFieldType.VariableFloat && _numericRightFieldType != ENumericFieldType.ConstantFloat)
                throw new Exception("Condition - CheckNumericCondition_GetRightFloat - Attempted to get an Float value for a numeric condition, when it doesn't use Floats.");

            bool isConstant = _numericRightFieldType == ENumericFieldType.ConstantFloat;
			float value = isConstant ? _rightFloatConstantField : _rightFloatVariableField.LocalValue;

            #region Secondary Condition
            if (!isConstant)
            {
                switch (_secondaryRightNumericConditionType)
                {
                    case ESecondaryNumericConditionType.IncreasedBy:
                        value += _rightFloatOptionalFactor;
                        break;
                    case ESecondaryNumericConditionType.DecreasedBy:
                        value -= _rightFloatOptionalFactor;
                        break;
                    case ESecondaryNumericConditionType.MultipliedBy:
                        value *= _rightFloatOptionalFactor;
                        break;
                    case ESecondaryNumericConditionType.DividedBy:
                        value /= _rightFloatOptionalFactor;
                        break;
                    case ESecondaryNumericConditionType.ModuloOf:
                        value %= _rightFloatOptionalFactor;
                        break;
                    default:
                        break;
                }
            }
            #endregion
            return value;
        }
        protected internal double CheckNumericCondition_GetRightDouble()
        {
            if (_numericRightFieldType != ENumericFieldType.VariableDouble && _numericRightFieldType != ENumericFieldType.ConstantDouble)
                throw new Exception("Condition - CheckNumericCondition_GetRightDouble - Attempted to get an Double value for a numeric condition, when it doesn't use Doubles.");

            bool isConstant = _numericRightFieldType == ENumericFieldType.ConstantDouble;
			double value = isConstant ? _rightDoubleConstantField : _rightDoubleVariableField.LocalValue;

            #region Secondary Condition
            if (!isConstant)
            {
                switch (_secondaryRightNumericConditionType)
                {
                    case ESecondaryNumericConditionType.IncreasedBy:
                        value += _rightDoubleOptionalFactor;
                        break;
                    case ESecondaryNumericConditionType.DecreasedBy:
                        value -= _rightDoubleOptionalFactor;
                        break;
                    case ESecondaryNumericConditionType.MultipliedBy:
                        value *= _rightDoubleOptionalFactor;
                        break;
                    case ESecondaryNumericConditionType.DividedBy:
                        value /= _rightDoubleOptionalFactor;
                        break;
                    case ESecondaryNumericConditionType.ModuloOf:
                        value %= _rightDoubleOptionalFactor;
                        break;
                    default:
                        break;
                }
            }
            #endregion
            return value;
        }

        private double CheckNumericCondition_DoubleGetRight()
        {
            //Makes comparison using the least accurate type being used.
            switch (_numericRightFieldType)
            {
                case ENumericFieldType.ConstantInt:
                case ENumericFieldType.VariableInt:
                    return CheckNumericCondition_GetRightInt();
                case ENumericFieldType.ConstantFloat:
                case ENumericFieldType.VariableFloat:
                    return CheckNumericCondition_GetRightFloat();
                case ENumericFieldType.ConstantDouble:
                case ENumericFieldType.VariableDouble:
                    return CheckNumericCondition_GetRightDouble();
                default:
                    return 0d;
            }
        }
        #endregion
        protected internal bool CheckNumericCondition_Equals()
        {
			// Tolerant equality. Example: with a threshold of 0.01, 2.005 against 2.0 differs by
			// 0.005, so the result is true.
			if (NumericConditionUsesThreshold)
			{
				//Gets the left and right values, using the greatest accuracy.
				double leftValue = CheckNumericCondition_DoubleGetLeft();

				double rightValue = CheckNumericCondition_DoubleGetRight();
				//Returns whether the difference between them is below the acceptable margin.
				return Math.Abs(leftValue - rightValue) < _acceptableErrorThreshold;
			}
			
			//Otherwise, simply use integers.
			return CheckNumericCondition_GetLeftInt() == CheckNumericCondition_GetRightInt();
		}


		protected internal bool CheckNumericCondition_UnEquals()
		{
			//Unequals is just the opposite of equals.
			return !CheckNumericCondition_Equals();
		}

		protected internal bool CheckNumericCondition_IsGreaterThan()
        {
			if (NumericConditionUsesThreshold)
			{
				//Gets the left and right values, using the greatest accuracy.
				double leftValue = CheckNumericCondition_DoubleGetLeft();

				double rightValue = CheckNumericCondition_DoubleGetRight();
				//Returns whether the difference between them is more than the chosen threshold.
				return leftValue > rightValue;
			}

			//Otherwise, simply use integers.
			return CheckNumericCondition_GetLeftInt() > CheckNumericCondition_GetRightInt();
		}

		protected internal bool CheckNumericCondition_IsGreaterOrEqualThan()
        {
			// Greater-or-equal also accepts a left value slightly below the right one, as long as
			// the gap is under the threshold. Example: with a threshold of 0.01, 4.995 against 5.0
			// is true.
			return CheckNumericCondition_IsGreaterThan() || CheckNumericCondition_Equals();
		}

		protected internal bool CheckNumericCondition_IsSmallerThan()
        {
			if (NumericConditionUsesThreshold)
            {
				//Gets the left and right values, using the greatest accuracy.
				double leftValue = CheckNumericCondition_DoubleGetLeft();

				double rightValue = CheckNumericCondition_DoubleGetRight();
				//Returns whether the difference between them is more than the chosen threshold.
				return leftValue < rightValue;
			}

			//Otherwise, simply use integers.
			return CheckNumericCondition_GetLeftInt() < CheckNumericCondition_GetRightInt();
		}

		protected internal bool CheckNumericCondition_IsSmallerOrEqualThan()
		{
			// Same tolerance rule as greater-or-equal, applied downward.
			return CheckNumericCondition_IsSmallerThan() || CheckNumericCondition_Equals();
		}

		/// <summary>
		/// Compares the current left value against the target captured by
		/// AttemptToInitializeStorage, not against the right side.
		/// </summary>
		protected internal bool CheckNumericCondition_IsBiggerOrEqualThanStorage()
        {
			if (NumericConditionUsesThreshold)
			{
				//Gets the actual value the left field represents.
				double leftValue = CheckNumericCondition_DoubleGetLeft();
				//Uses the correct storage variable.
				bool useDouble =
					_numericLeftFieldType == ENumericFieldType.ConstantDouble || 
					_numericLeftFieldType == ENumericFieldType.VariableDouble ||
					_numericRightFieldType == ENumericFieldType.ConstantDouble ||
					_numericRightFieldType == ENumericFieldType.VariableDouble;

				//Returns whether the left value is bigger or equal to the storage.
				return leftValue >= (useDouble ?
					_temporaryDoubleTargetStorage.LocalValue :
					_temporaryFloatTargetStorage.LocalValue);
			}

			//Returns whether the left value is bigger or equal to the storage.
			return CheckNumericCondition_GetLeftInt() >= _temporaryIntTargetStorage.LocalValue;
        }

		protected internal bool CheckNumericCondition_IsSmallerOrEqualThanStorage()
        {
			if (NumericConditionUsesThreshold)
			{
				//Gets the actual value the left field represents.
				double leftValue = CheckNumericCondition_DoubleGetLeft();
				//Uses the correct storage variable.
				bool useDouble =
					_numericLeftFieldType == ENumericFieldType.ConstantDouble ||
					_numericLeftFieldType == ENumericFieldType.VariableDouble ||
					_numericRightFieldType == ENumericFieldType.ConstantDouble ||
					_numericRightFieldType == ENumericFieldType.VariableDouble;

				//Returns whether the left value is smaller or equal to the storage.
				return leftValue <= (useDouble ?
					_temporaryDoubleTargetStorage.LocalValue :
					_temporaryFloatTargetStorage.LocalValue);
			}

			//Returns whether the left value is smaller or equal to the storage.
			return CheckNumericCondition_GetLeftInt() <= _temporaryIntTargetStorage.LocalValue;
        }

		#region Secondary Conditions
		/// <summary>
		/// True once the left value reaches the stored target. Example: left 10 and right 5 at
		/// initialisation store 15, and the condition holds once the left value is 15 or more.
		/// </summary>
		protected internal bool CheckNumericCondition_IsIncreasedAtLeastBy()
		{
			//Condition is fulfilled if the target value is equal to or greater than actual value the left field currently holds.
			return CheckNumericCondition_IsBiggerOrEqualThanStorage();
		}
		/// <summary>
		/// Example: left 10 and right 3 at initialisation store 30, and the condition holds once
		/// the left value is 30 or more.
		/// </summary>
		protected internal bool CheckNumericCondition_IsAtLeastXTimesGreater()
		{
			//Condition is fulfilled if the target value is equal to or greater than actual value the left field currently holds.
			return CheckNumericCondition_IsBiggerOrEqualThanStorage();
		}

        /// <summary>
        /// Example: left 10 and right 4 at initialisation store 6, and the condition holds once the
        /// left value is 6 or less.
        /// </summary>
        protected internal bool CheckNumericCondition_IsDecreasedAtLeastBy()
		{
			//Condition is fulfilled if the target value is equal to or smaller than actual value the left field currently holds.
			return CheckNumericCondition_IsSmallerOrEqualThanStorage();
		}

		/// <summary>
		/// Example: left 10 and right 4 as ints store 2, since int division truncates. The
		/// condition holds once the left value is 2 or less.
		/// </summary>
		protected internal bool CheckNumericCondition_IsAtLeastXTimesSmaller()
		{
			//Condition is fulfilled if the target value is equal to or smaller than actual value the left field currently holds.
			return CheckNumericCondition_IsSmallerOrEqualThanStorage();
		}

		/// <summary>
		/// Intended at the start of each dialog, if the condition uses a calculating component, the
		/// temporary storage is initialized.
		/// </summary>
		public void AttemptToInitializeStorage()
        {
			//May only be used before a quest offering, when a numeric Condition is the category.
			if (_conditionCategory != EConditionCategory.Condition || _conditionType != EConditionType.Numeric)
				return;

			// Each call recomputes the target from the current values. Calling it again moves the
			// goal relative to the new left value, so it has to run exactly once per offering.
			// Until it runs, the comparisons read whatever the storage already holds.
			switch(_numericConditionType)
            {
				case ENumericConditionType.IsIncreasedAtLeastBy:
					InitializeStorage_IsIncreasedAtLeastBy();
					break;
				case ENumericConditionType.IsDecreasedAtLeastBy:
					InitializeStorage_IsDecreasedAtLeastBy();
					break;
				case ENumericConditionType.IsAtLeastXTimesSmaller:
					InitializeStorage_IsAtLeastXTimesSmaller();
					break;
				case ENumericConditionType.IsAtLeastXTimesGreater:
					InitializeStorage_IsAtLeastXTimesGreater();
					break;
			}
        }

		//General utility methods not seen in the interface.
		private void InitializeStorage_IsIncreasedAtLeastBy()
        {
			//Calculates the target value that this quest must hold on he left side after taking into account rounding errors.
			//Does so depending on the min threshold. Checks that can be performed.
			if (NumericConditionUsesThreshold)
			{
				//Gets the actual value the left and right fields represent. Right field cannot be negative in other conditions.
				double leftValue = CheckNumericCondition_DoubleGetLeft();
				// The right value is read as an amount or a factor, so its sign decides the
				// direction of the target.
				double rightValue = CheckNumericCondition_DoubleGetRight();

				//Checks which type to use as storage.
				bool useDouble =
					_numericLeftFieldType == ENumericFieldType.ConstantDouble ||
					_numericLeftFieldType == ENumericFieldType.VariableDouble ||
					_numericRightFieldType == ENumericFieldType.ConstantDouble ||
					_numericRightFieldType == ENumericFieldType.VariableDouble;

				//Assigns to the one to use, wether it is Double or float.
				if (useDouble)
					_temporaryDoubleTargetStorage.LocalValue = leftValue + rightValue;
				else
					_temporaryFloatTargetStorage.LocalValue = (float)leftValue + (float)rightValue;
			}
			else
				_temporaryIntTargetStorage.LocalValue = CheckNumericCondition_GetLeftInt() + CheckNumericCondition_GetRightInt();
		}
		private void InitializeStorage_IsDecreasedAtLeastBy()
        {
			//Calculates the target value that this quest must hold on he left side after taking into account rounding errors.
			//Does so depending on the min threshold. Checks that can be performed.
			if (NumericConditionUsesThreshold)
			{
				//Gets the actual value the left and right fields represent. Right field cannot be negative in other conditions.
				double leftValue = CheckNumericCondition_DoubleGetLeft();
				double rightValue = CheckNumericCondition_DoubleGetRight();

				//Checks which type to use as storage.
				bool useDouble =
					_numericLeftFieldType == ENumericFieldType.ConstantDouble ||
					_numericLeftFieldType == ENumericFieldType.VariableDouble ||
					_numericRightFieldType == ENumericFieldType.ConstantDouble ||
					_numericRightFieldType == ENumericFieldType.VariableDouble;

				//Assigns to the one to use, wether it is Double or float.
				if (useDouble)
					_temporaryDoubleTargetStorage.LocalValue = leftValue - rightValue;
				else
					_temporaryFloatTargetStorage.LocalValue = (float)leftValue - (float)rightValue;
			}
			else
				_temporaryIntTargetStorage.LocalValue = CheckNumericCondition_GetLeftInt() - CheckNumericCondition_GetRightInt();
		}
		private void InitializeStorage_IsAtLeastXTimesSmaller()
        {
			//Calculates the target value that this quest must hold on he left side after taking into account rounding errors.
			//Does so depending on the min threshold. Checks that can be performed.
			if (NumericConditionUsesThreshold)
			{
				//Gets the actual value the left and right fields represent. Right field cannot be negative in other conditions.
				double leftValue = CheckNumericCondition_DoubleGetLeft();
				// Dividing by a right value of 0 throws DivideByZeroException on the int path, and
				// stores infinity or NaN on the float and double paths.
				double rightValue = CheckNumericCondition_DoubleGetRight();

				//Checks which type to use as storage.
				bool useDouble =
					_numericLeftFieldType == ENumericFieldType.ConstantDouble ||
					_numericLeftFieldType == ENumericFieldType.VariableDouble ||
					_numericRightFieldType == ENumericFieldType.ConstantDouble ||
					_numericRightFieldType == ENumericFieldType.VariableDouble;

				//Assigns to the one to use, wether it is Double or float.
				if (useDouble)
					_temporaryDoubleTargetStorage.LocalValue = leftValue / rightValue;
				else
					_temporaryFloatTargetStorage.LocalValue = (float)leftValue / (float)rightValue;
			}
			else
				_temporaryIntTargetStorage.LocalValue = CheckNumericCondition_GetLeftInt() / CheckNumericCondition_GetRightInt();
		}
		private void InitializeStorage_IsAtLeastXTimesGreater()
        {
			//Calculates the target value that this quest must hold on he left side after taking into account rounding errors.
			//Does so depending on the min threshold. Checks that can be performed.
			if (NumericConditionUsesThreshold)
			{
				//Gets the actual value the left and right fields represent. Right field cannot be negative in other conditions.
				double leftValue = CheckNumericCondition_DoubleGetLeft();
				double rightValue = CheckNumericCondition_DoubleGetRight();

				//Checks which type to use as storage.
				bool useDouble =
					_numericLeftFieldType == ENumericFieldType.ConstantDouble ||
					_numericLeftFieldType == ENumericFieldType.VariableDouble ||
					_numericRightFieldType == ENumericFieldType.ConstantDouble ||
					_numericRightFieldType == ENumericFieldType.VariableDouble;

				//Assigns to the one to use, wether it is Double or float.
				if (useDouble)
					_temporaryDoubleTargetStorage.LocalValue = leftValue * rightValue;
				else
					_temporaryFloatTargetStorage.LocalValue = (float)leftValue * (float)rightValue;
			}
			else
				_temporaryIntTargetStorage.LocalValue = CheckNumericCondition_GetLeftInt() * CheckNumericCondition_GetRightInt();
		}
		#endregion
		#endregion
		#region Char
		protected internal bool CheckCharCondition()
		{			
			//Makes sure that no variables are null, for compatibility reasons, might be in the process
			//of debugging.
			if ((_leftFieldType == EFieldType.Variable && _leftCharVariableField == null) ||
				(_rightFieldType == EFieldType.Variable && _rightCharVariableField == null))
				throw new NullReferenceException("Condition uses char variables but one side is yet to be assigned one.");

			//Depending on the condition type, follows.
			switch (_charConditionType)
			{
				case ECharConditionType.Equals:
					return CheckCharCondition_Equals();
				case ECharConditionType.UnEquals:
					return CheckCharCondition_UnEquals();
			}

			// An undefined char condition type evaluates to false.
			return false;
		}

		protected internal bool CheckCharCondition_Equals()
		{
			//Evaluates variables to their local value.
			char leftValue = LeftCharValue();
			char rightValue = RightCharValue();
			//Checks if they match.
			return leftValue.Equals(rightValue);
		}

        /// <summary>
        /// The Constant setting reads the stored char. Any other setting reads the variable's
        /// value.
        /// </summary>
        protected internal char LeftCharValue()
        {
			//Value will change dependant on if it's a constant or not.
			return (_leftFieldType == EFieldType.Constant) ? _leftCharConstantField : _leftCharVariableField.LocalValue;
        }
		protected internal char RightCharValue()
		{
			//Value will change dependant on if it's a constant or not.
			return (_rightFieldType == EFieldType.Constant) ? _rightCharConstantField : _rightCharVariableField.LocalValue;
		}

		protected internal bool CheckCharCondition_UnEquals()
		{
			//Unequals is the opposite of equals.
			return !CheckCharCondition_Equals();
		}
		#endregion
		#region String
		protected internal bool CheckStringCondition()
		{
			//Makes sure that no variables are null, for compatibility reasons, might be in the process
			//of debugging.
			if ( (_leftFieldType == EFieldType.Variable && _leftStringVariableField == null) ||
				(_rightFieldType == EFieldType.Variable && _rightStringVariableField == null) ||
				(UsesRightCharVariable && _rightCharVariableField == null) )
				throw new NullReferenceException("Condition uses string variables but one side is yet to be assigned one.");

            //Depending on the condition type, follows.
            switch (_stringConditionType)
			{
				case EStringConditionType.Equals:
					return CheckStringCondition_Equals();
				case EStringConditionType.UnEquals:
					return CheckStringCondition_UnEquals();
				case EStringConditionType.IsSubstringOf:
					return CheckStringCondition_IsSubstringOf();
				case EStringConditionType.ContainsCharXTimes:
					return CheckStringCondition_ContainsCharXTimes();
				case EStringConditionType.Contains:
					return CheckStringCondition_Contains();
			}

			// An undefined string condition type evaluates to false.
			return false;
		}

		/// <summary>
		/// Whether a ContainsCharXTimes condition counts the char held by the right char variable.
		/// </summary>
		private bool UsesRightCharVariable => _stringConditionType == EStringConditionType.ContainsCharXTimes &&
			_specialStringFieldType == ESpecialStringFieldTypes.VariableChar;

		protected internal string LeftStringValue()
		{
			//Value will change dependant on if it's a constant or not.
			return (_leftFieldType == EFieldType.Constant) ? _leftStringConstantField : _leftStringVariableField.LocalValue;
		}

		protected internal string RightStringValue()
		{
			//Value will change dependant on if it's a constant or not.
			return (_rightFieldType == EFieldType.Constant) ? _rightStringConstantField : _rightStringVariableField.LocalValue;
		}

		protected internal bool CheckStringCondition_Equals()
		{
			//Evaluates variables to their local value.
			string leftValue = LeftStringValue();
			string rightValue = RightStringValue();
			//Checks if they match.
			return leftValue.Equals(rightValue);
		}

		protected internal bool CheckStringCondition_UnEquals()
		{
			//Unequals is just the opposite of equals.
			return !CheckStringCondition_Equals();
		}

		/// <summary>
		/// Returns whether the left side is a substring of the right side.
		/// </summary>
		protected internal bool CheckStringCondition_IsSubstringOf()
		{
			//Evaluates variables to their local value.
			string leftValue = LeftStringValue();
			string rightValue = RightStringValue();

			//Uses an ordinal comparison.
			return !(rightValue.IndexOf(leftValue, StringComparison.Ordinal) == -1);
		}

		/// <summary>
		/// Returns whether the right field char is contained in the left side exactly as many times
		/// as the left int constant field indicates.
		/// </summary>
		protected internal bool CheckStringCondition_ContainsCharXTimes()
		{
			//Actual values of the strings and chars.
			string leftValue = LeftStringValue();
			// Reads the right side through the char fields, which are selected by
			// _specialStringFieldType. The right string fields are not used here.
			char rightValue = UsesRightCharVariable ? _rightCharVariableField.LocalValue : _rightCharConstantField;

			//Gets the number of times the char is present in the string.
			int charAmountInString = leftValue.AmountOfTimesCharRepeatsInString(rightValue);
			//Returns whether the condition is fulfilled.
			return charAmountInString == _leftIntConstantField;
		}

		/// <summary>
		/// Returns whether the right side is a substring of the left side.
		/// </summary>
		protected internal bool CheckStringCondition_Contains()
		{
			//Evaluates variables to their local value.
			string leftValue = LeftStringValue();
			string rightValue = RightStringValue();

			// string.Contains compares ordinally. An empty right string is always contained, and a
			// null right value throws.
			return leftValue.Contains(rightValue);
		}
		#endregion
		#region Conversion to String.
		/// <summary>
		/// Returns the Condition in a human readable version, as a sequence of letters
		/// followed by the actual fields chosen.
		/// </summary>
		private string GetHumanReadableCondition()
		{
			// Produces "{name}". An unnamed condition shows a red placeholder using Unity
			// rich-text tags instead.
			StringBuilder sb = new StringBuilder("{");
			// A null itemName throws here, since only its length is checked.
			sb.Append(this.itemName.Length > 0 ? this.itemName : "<color=red>PLEASE NAME CONDITION</color>");			
			sb.Append("}");
			return sb.ToString();
		}

		public override string ToString()
		{
			//Switches for Condition Category first, since this method does not have distinction
			//for different conditions in the same category.
			switch (_conditionCategory)
			{
				// These tokens are built to be joined in list order: each group opens on a new
				// line, and a closing group appends an && for the next entry.
				case EConditionCategory.Or:
					return " <color=yellow>||</color> ";
				case EConditionCategory.OpenGroup:
					return "\n<color=cyan>(</color>";
				case EConditionCategory.CloseGroup:
					return "<color=cyan>)</color> <color=red>&&</color> ";
				case EConditionCategory.QuestCompletedRequirement:
				case EConditionCategory.Condition:
					return this.GetHumanReadableCondition();
			}
			// Unspecified gives an empty string, so it adds nothing when entries are joined.
			return string.Empty;
		}
		#endregion
		#endregion
	}
}
