/*
 * Holds one reward set up in the inspector. When ApplyRewardChanges is called, it writes a new
 * value into a single target variable through that variable's LocalValue property. _unlockType
 * picks the value kind (bool, numeric or string), and for numbers _numericChangeType then picks
 * int, float or double. The matching private Apply method reads its factor either from a constant
 * field or from another variable, chosen by _fieldType or _numericFieldType. Each call changes the
 * target in place, so a second call applies an increment, negation or concatenation again.
 * Debug_HasNullVariableFields lets editor or debug code check in advance that every variable the
 * chosen configuration touches reports itself as set.
 */
using UnityEngine;
using System.Text;
using System;

namespace Sakura.Core.Quests
{
    /// <summary>
    /// Serializable so Unity stores every field below inside whatever owns the reward. Unity stores
    /// enum fields as their integer values, so reordering or inserting members in the enums at the
    /// bottom changes the meaning of rewards already saved.
    /// </summary>
    [Serializable]
    public class ClearReward : CollapsableListItem
    {
        //==================== Inpsector Exposed Fields ================//
        #region Inpsector Exposed Fields
        [SerializeField]
        private EUnlockType _unlockType = EUnlockType.Bool;
        /// <summary>
        /// Chooses between the ...ConstantFactor and ...VariableFactor fields for bool, string and
        /// int rewards. Float and double rewards ignore it and read _numericFieldType instead.
        /// </summary>
        [SerializeField]
        private EFieldType _fieldType = EFieldType.Constant;
        [SerializeField]
        private LabellessSakuraBool _boolToChange = default(LabellessSakuraBool);
        /// <summary>
        /// Only SetValue reads a factor. NegateValue flips the current value and ignores both bool
        /// factor fields.
        /// </summary>
        [SerializeField]
        private EBoolChange _boolChange = EBoolChange.SetValue;
        [SerializeField]
        private LabellessSakuraBool _boolVariableFactor = default(LabellessSakuraBool);
        [SerializeField]
        private bool _boolConstantFactor = false;
        /// <summary>
        /// Shared by all three numeric kinds, so the same operation list applies whether the target
        /// is int, float or double.
        /// </summary>
        [SerializeField]
        private ENumericChange _numericChange = ENumericChange.SetValue;
        [SerializeField]
        private ENumericChangeType _numericChangeType = ENumericChangeType.Int;
        /// <summary>
        /// Lets a float or double target take its factor from any of the six int, float or double
        /// sources, converted as needed. Int targets never read this field.
        /// </summary>
        [SerializeField]
        private ENumericFieldType _numericFieldType = ENumericFieldType.ConstantInt;
        [SerializeField]
        private LabellessSakuraFloat _floatToChange = default(LabellessSakuraFloat);
        [SerializeField]
        private float _floatConstantFactor = 0.0f;
        [SerializeField]
        private LabellessSakuraFloat _floatVariableFactor = default(LabellessSakuraFloat);
        [SerializeField]
        private LabellessSakuraInt _intToChange = default(LabellessSakuraInt);
        [SerializeField]
        private int _intConstantFactor = 0;
        [SerializeField]
        private LabellessSakuraInt _intVariableFactor = default(LabellessSakuraInt);
        [SerializeField]
        private LabellessSakuraDouble _doubleToChange = default(LabellessSakuraDouble);
        [SerializeField]
        private double _doubleConstantFactor = 0.0d;
        [SerializeField]
        private LabellessSakuraDouble _doubleVariableFactor = default(LabellessSakuraDouble);
        /// <summary>
        /// No initializer, so it starts at the enum's first member, SetValue.
        /// </summary>
        [SerializeField]
        private EStringChange _stringChange;
        [SerializeField]
        private LabellessSakuraString _stringToChange = default(LabellessSakuraString);
        [SerializeField]
        private String _stringConstantFactor;
        [SerializeField]
        private LabellessSakuraString _stringVariableFactor = default(LabellessSakuraString);
        [SerializeField]
        private LabellessSakuraChar _charToChange = default(LabellessSakuraChar);
        [SerializeField]
        private char _charConstantFactor;
        [SerializeField]
        private LabellessSakuraChar _charVariableFactor = default(LabellessSakuraChar);
        #endregion Inspector Exposed Fields
        //====================== Non-Static Methods ====================//
        #region Non-Static Methods
        #region Editor/Debug Methods
        #region Custom Accessors
        public bool Debug_HasNullVariableFields
        {
            // Follows the same branches ApplyRewardChanges would take and returns true when the
            // target, or the variable factor that configuration would read, reports Debug_IsNull.
            // Constant factors are plain values and are not checked. Example: a Numeric reward
            // with ENumericChangeType.Float and ENumericFieldType.VariableInt returns true if
            // _floatToChange or _intVariableFactor is null, and ignores _floatVariableFactor.
            get
            {
                // Used only by the bool, string and int branches; the float and double branches
                // test _numericFieldType instead.
                bool isVariableValue = _fieldType == EFieldType.Variable;
                switch (_unlockType)
                {
                    case EUnlockType.Bool:
                        return _boolToChange.Debug_IsNull || (isVariableValue && _boolVariableFactor.Debug_IsNull);

                    case EUnlockType.String:
                        return _stringToChange.Debug_IsNull || (isVariableValue && _stringVariableFactor.Debug_IsNull);

                    case EUnlockType.Numeric:
                        switch (_numericChangeType)
                        {
                            case ENumericChangeType.Int:
                                return _intToChange.Debug_IsNull || (isVariableValue && _intVariableFactor.Debug_IsNull);

                            case ENumericChangeType.Float:
                                bool isAFloatNull = _floatToChange.Debug_IsNull;
                                switch(_numericFieldType)
                                {
                                    case ENumericFieldType.VariableInt:
                                        return isAFloatNull || _intVariableFactor.Debug_IsNull;
                                    case ENumericFieldType.VariableFloat:
                                        return isAFloatNull || _floatVariableFactor.Debug_IsNull;
                                    case ENumericFieldType.VariableDouble:
                                        return isAFloatNull || _doubleVariableFactor.Debug_IsNull;
                                }
                                // The constant field types need no factor variable, so only the
                                // target is checked.
                                return isAFloatNull;

                            case ENumericChangeType.Double:
                                bool isADoubleNull = _doubleToChange.Debug_IsNull;
                                switch (_numericFieldType)
                                {
                                    case ENumericFieldType.VariableInt:
                                        return isADoubleNull || _intVariableFactor.Debug_IsNull;
                                    case ENumericFieldType.VariableFloat:
                                        return isADoubleNull || _floatVariableFactor.Debug_IsNull;
                                    case ENumericFieldType.VariableDouble:
                                        return isADoubleNull || _doubleVariableFactor.Debug_IsNull;
                                }
                                return isADoubleNull;
                        }
                        // Reached only when _numericChangeType holds a value outside the three
                        // handled members; it falls through to the final false.
                        break;
                }
                // An unrecognized unlock type flags nothing.
                return false;
            }
        }
        #endregion Custom Accessors
        #endregion Editor Methods
        #region Custom Methods
        /// <summary>
        /// Dispatches on _unlockType and, for numbers, on _numericChangeType to exactly one private
        /// Apply method. A value outside these enums changes nothing.
        /// </summary>
        public void ApplyRewardChanges()
        {
            switch (_unlockType)
            {
                case EUnlockType.Bool:
                    ApplyBoolChanges();
                    break;

                case EUnlockType.Numeric:
                    switch(_numericChangeType)
                    {
                        case ENumericChangeType.Int:
                            ApplyIntChanges();
                            break;
                        case ENumericChangeType.Float:
                            ApplyFloatChanges();
                            break;
                        case ENumericChangeType.Double:
                            ApplyDoubleChanges();
                            break;
                    }
                    break;

                case EUnlockType.String:
                    ApplyStringChanges();
                    break;
            }
        }
        #region Bool Changes
        private void ApplyBoolChanges()
        {
            switch (_boolChange)
            {
                case EBoolChange.NegateValue:
                    ApplyBoolChanges_NegateValue();
                    break;
                case EBoolChange.SetValue:
                    ApplyBoolChanges_SetValue();
                    break;
            }
        }
        private void ApplyBoolChanges_NegateValue()
        {
            // Reads and writes the target in one step; neither bool factor field is consulted.
            _boolToChange.LocalValue = !_boolToChange.LocalValue;
        }
        private void ApplyBoolChanges_SetValue()
        {
            // A Variable factor is read when the reward is applied, so the target copies whatever
            // that variable holds at that moment.
            bool newFlag = _fieldType == EFieldType.Constant ? _boolConstantFactor : _boolVariableFactor.LocalValue;
            _boolToChange.LocalValue = newFlag;
        }
        #endregion Bool Changes
        #region Numeric Changes
        #region Int Changes
        private void ApplyIntChanges()
        {
            // Int rewards choose constant or variable with _fieldType only; _numericFieldType has
            // no effect here.
            int intFactor = _fieldType == EFieldType.Constant ? _intConstantFactor : _intVariableFactor.LocalValue;
            //Only exception is when numeric operation is inefficient, such as adding and subtracting by 0. Saaves RAM and time
            if (intFactor == 0 && _numericChange != ENumericChange.SetValue && _numericChange != ENumericChange.MultiplyBy)
            {
                // Reached for IncrementBy, DecrementBy, DivideBy and SetAsModuloOf when the factor
                // is 0. Returning here also means integer division or modulo by zero is never
                // attempted. SetValue and MultiplyBy still run, and with a factor of 0 both leave
                // the target at 0.
                return;
            }
            switch (_numericChange)
            {
                case ENumericChange.SetValue:
                    _intToChange.LocalValue = intFactor;
                    break;

                case ENumericChange.IncrementBy:
                    _intToChange.LocalValue += intFactor;
                    break;

                case ENumericChange.DecrementBy:
                    _intToChange.LocalValue -= intFactor;
                    break;

                case ENumericChange.MultiplyBy:
                    // C# int arithmetic is unchecked by default, so a product beyond int range
                    // wraps around instead of throwing.
                    _intToChange.LocalValue *= intFactor;
                    break;

                case ENumericChange.DivideBy:
                    // Integer division truncates toward zero: 7 divided by 2 gives 3, and -7 gives
                    // -3.
                    _intToChange.LocalValue /= intFactor;
                    break;

                case ENumericChange.SetAsModuloOf:
                    // The target becomes the remainder of itself divided by the factor, so 17 with
                    // a factor of 5 gives 2. The result takes the sign of the target.
                    _intToChange.LocalValue %= intFactor;
                    break;
            }
        }
        #endregion Int Changes
        #region Float Changes
        private void ApplyFloatChanges()
        {
            // Starts at 0, so a _numericFieldType outside the six cases behaves like a zero factor
            // in the check below.
            float floatFactor = 0.0f;
            switch(_numericFieldType)
            {
                case ENumericFieldType.ConstantInt:
                    // Int to float is exact only up to 2^24 in magnitude; larger ints round to the
                    // nearest representable float.
                    floatFactor = _intConstantFactor;
                    break;
                case ENumericFieldType.VariableInt:
                    floatFactor = _intVariableFactor.LocalValue;
                    break;
                case ENumericFieldType.ConstantFloat:
                    floatFactor = _floatConstantFactor;
                    break;
                case ENumericFieldType.VariableFloat:
                    floatFactor = _floatVariableFactor.LocalValue;
                    break;
                case ENumericFieldType.ConstantDouble:
                    // Narrowing to float loses precision, and a double beyond float range becomes
                    // infinity.
                    floatFactor = (float)_doubleConstantFactor;
                    break;
                case ENumericFieldType.VariableDouble:
                    floatFactor = (float)_doubleVariableFactor.LocalValue;
                    break;
            }
            //Only exception is when numeric operation is inefficient, such as adding and subtracting by 0. Saaves RAM and time
            if (Math.Abs(floatFactor) < 0.000001d && _numericChange != ENumericChange.SetValue && _numericChange != ENumericChange.MultiplyBy)
            {
                // Any factor smaller than 0.000001 in magnitude counts as zero. For example, an
                // increment of 0.0000005 is dropped entirely, while SetValue and MultiplyBy still
                // apply that tiny value. Skipping DivideBy and SetAsModuloOf here also keeps the
                // target from becoming infinity or NaN.
                return;
            }
            switch (_numericChange)
            {
                case ENumericChange.SetValue:
                    _floatToChange.LocalValue = floatFactor;
                    break;

                case ENumericChange.IncrementBy:
                    _floatToChange.LocalValue += floatFactor;
                    break;

                case ENumericChange.DecrementBy:
                    _floatToChange.LocalValue -= floatFactor;
                    break;

                case ENumericChange.MultiplyBy:
                    _floatToChange.LocalValue *= floatFactor;
                    break;

                case ENumericChange.DivideBy:
                    _floatToChange.LocalValue /= floatFactor;
                    break;

                case ENumericChange.SetAsModuloOf:
                    // Float remainder keeps the sign of the target: 5.5 with a factor of 2 gives
                    // 1.5.
                    _floatToChange.LocalValue %= floatFactor;
                    break;
            }
        }
        #endregion Float Changes
        #region Double Changes
        private void ApplyDoubleChanges()
        {
            // Every source converts to double exactly, so unlike the float path no precision is
            // lost while picking the factor.
            double doubleFactor = 0.0d;
            switch (_numericFieldType)
            {
                case ENumericFieldType.ConstantInt:
                    doubleFactor = _intConstantFactor;
                    break;
                case ENumericFieldType.VariableInt:
                    doubleFactor = _intVariableFactor.LocalValue;
                    break;
                case ENumericFieldType.ConstantFloat:
                    doubleFactor = _floatConstantFactor;
                    break;
                case ENumericFieldType.VariableFloat:
                    doubleFactor = _floatVariableFactor.LocalValue;
                    break;
                case ENumericFieldType.ConstantDouble:
                    doubleFactor = _doubleConstantFactor;
                    break;
                case ENumericFieldType.VariableDouble:
                    doubleFactor = _doubleVariableFactor.LocalValue;
                    break;
            }
            //Only exception is when numeric operation is inefficient, such as adding and subtracting by 0. Saaves RAM and time
            if (Math.Abs(doubleFactor) < 0.000001d && _numericChange != ENumericChange.SetValue && _numericChange != ENumericChange.MultiplyBy)
            {
                // Same 0.000001 threshold and the same exemptions for SetValue and MultiplyBy as
                // the float path.
                return;
            }
            switch (_numericChange)
            {
                case ENumericChange.SetValue:
                    _doubleToChange.LocalValue = doubleFactor;
                    break;

                case ENumericChange.IncrementBy:
                    _doubleToChange.LocalValue += doubleFactor;
                    break;

                case ENumericChange.DecrementBy:
                    _doubleToChange.LocalValue -= doubleFactor;
                    break;

                case ENumericChange.MultiplyBy:
                    _doubleToChange.LocalValue *= doubleFactor;
                    break;

                case ENumericChange.DivideBy:
                    _doubleToChange.LocalValue /= doubleFactor;
                    break;

                case ENumericChange.SetAsModuloOf:
                    _doubleToChange.LocalValue %= doubleFactor;
                    break;
            }
        }
        #endregion Double Changes
        #endregion Numeric Changes
        #region String Changes
        private void ApplyStringChanges()
        {
            // Chooses the operation from _stringChange alone; each helper picks its own factor
            // source with _fieldType.
            switch(_stringChange)
            {
                case EStringChange.SetValue:
                    ApplyStringChanges_SetValue();
                    break;

                case EStringChange.ConcatenateAtBeggining:
                    ApplyStringChanges_ConcatenateAtBeggining();
                    break;

                case EStringChange.ConcatenateAtEnd:
                    ApplyStringChanges_ConcatenateAtEnd();
                    break;
            }
        }
        private void ApplyStringChanges_SetValue()
        {
            string newString = _fieldType == EFieldType.Constant ? _stringConstantFactor : _stringVariableFactor.LocalValue;
            // Replaces the target outright; its previous value is not kept.
            _stringToChange.LocalValue = newString;
        }
        private void ApplyStringChanges_ConcatenateAtBeggining()
        {
            string extraString = _fieldType == EFieldType.Constant ? _stringConstantFactor : _stringVariableFactor.LocalValue;
            // Starts with the factor and then appends the current target, so factor "pre" and
            // target "fix" give "prefix". StringBuilder treats a null starting string as empty,
            // and appending null adds nothing.
            StringBuilder newStringBuilder = new StringBuilder(extraString);
            newStringBuilder.Append(_stringToChange.LocalValue);
            _stringToChange.LocalValue = newStringBuilder.ToString();
        }
        private void ApplyStringChanges_ConcatenateAtEnd()
        {
            string extraString = _fieldType == EFieldType.Constant ? _stringConstantFactor : _stringVariableFactor.LocalValue;
            // Mirror of the method above with the target first, so target "abc" and factor "def"
            // give "abcdef".
            StringBuilder newStringBuilder = new StringBuilder(_stringToChange.LocalValue);
            newStringBuilder.Append(extraString);
            _stringToChange.LocalValue = newStringBuilder.ToString();
        }
        #endregion String Changes
        #endregion Custom Methods
        #endregion Non-Static Methods
        //====================== Non-Static Inner Types ================//
        #region Non-Static Inner Types
        public enum EBoolChange
        {
            SetValue,
            NegateValue,
        };
        public enum EFieldType
        {
            Constant,
            Variable
        };
        public enum ENumericChange
        {
            SetValue,
            IncrementBy,
            DecrementBy,
            MultiplyBy,
            DivideBy,
            SetAsModuloOf
        };
        public enum ENumericChangeType
        {
            Int,
            Float,
            Double
        };
        public enum ENumericFieldType
        {
            ConstantInt,
            VariableInt,
            ConstantFloat,
            VariableFloat,
            ConstantDouble,
            VariableDouble
        };
        public enum EStringChange
        {
            SetValue,
            ConcatenateAtEnd,
            ConcatenateAtBeggining
        };
        public enum EUnlockType
        {
            Bool,
            Numeric,
            String
        };
        #endregion Non-Static Inner Types
    }
}
