/*
 * Splits formula text into tokens one at a time, with a single cursor that moves only forward.
 * Each call to ReadNextItem skips spaces, then picks a token kind from the first character:
 * number, Latin word, bracketed variable, operator, parenthesis or ';' separator. The shared
 * NodeFactory decides which symbols and words count as operators or functions. Token positions are
 * 1-based, and any malformed input throws an exception with the position in its message.
 */
using System;
using System.Linq;
using System.Text;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
    /// <summary>
    /// Читает элементы формулы-сенсора
    /// </summary>
    class AnalogExpressionReader
    {
        /// <summary>
        /// Фабрика узлов
        /// </summary>
        private readonly NodeFactory _nodeFactory;

        /// <summary>
        /// Текст формулы
        /// </summary>
        private readonly string _text;

        /// <summary>
        /// Индекс следующего читаемого символа
        /// </summary>
        private int _position;

        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="txt">Формула</param>
        /// <param name="nodeFactory">Фабрика создания узлов</param>
        public AnalogExpressionReader(string txt, NodeFactory nodeFactory)
        {
            _nodeFactory = nodeFactory;
            _text = txt;
            _position = 0;
        }

        /// <summary>
        /// Проверяет, достигнут ли конец формулы
        /// </summary>
        public bool IsEnd()
        {
            // The cursor moves one past the last character, so end is reached when it equals the
            // length; an empty formula is at its end from the start.
            return _position >= _text.Length;
        }

        /// <summary>
        /// Возвращает смещение следующего чтения символа
        /// </summary>
        public int GetPosition()
        {
            // Returns the 0-based index of the next unread character; adding 1 gives the 1-based
            // position used in error messages.
            return _position;
        }

        /// <summary>
        /// Looks at the next character without moving the cursor; each scanning loop peeks first
        /// and reads only once the character is accepted.
        /// </summary>
        private char? PeekNextChar()
        {
            if (IsEnd())
            {
                return null;
            }

            return _text[_position];
        }

        /// <summary>
        /// Returns the next character and moves the cursor forward; at the end it returns null and
        /// leaves the cursor unchanged.
        /// </summary>
        private char? ReadNextChar()
        {
            if (IsEnd())
            {
                return null;
            }

            var ret = _text[_position];
            _position++;
            return ret;
        }

        /// <summary>
        /// Читает следующий элемент
        /// </summary>
        public ExpressionItem ReadNextItem()
        {
            // Only the plain space is skipped; a tab or line break falls through to the final
            // "invalid character" exception.
            var c = PeekNextChar();
            while ((c != null) && IsCharSpace(c.Value))
            {
                ReadNextChar();
                c = PeekNextChar();
            }

            // Null here means no tokens are left; trailing spaces alone also end reading this way.
            if (c == null)
            {
                return null;
            }

            // The token's 1-based start; for "  12" the cursor is 2 after skipping, so the number
            // is reported at position 3.
            var beginPosition = _position + 1;

            // Digits and '.' are checked first, so ".5" is read as a number. No sign is ever part
            // of a number, so "-3" gives an operator token followed by 3.
            if (IsNumeric(c.Value))
            {
                return ReadNumericItem(beginPosition);
            }

            // Words are read whole before any operator check, so "and" and "or" become single
            // operator tokens rather than being split.
            if (IsLatin(c.Value))
            {
                return ReadLatinItem(beginPosition);
            }

            if (c == '[')
            {
                return ReadVariableItem(beginPosition);
            }

            if (c == ']')
            {
                throw new Exception($"Неожиданный символ ']' на позиции {beginPosition} без соответствующей '['");
            }

            // Only a one-character name is checked here, which covers + - * / ^.
            if (_nodeFactory.CheckIsMathOperatorName(c.Value.ToString()))
            {
                return ReadMathOperatorItem(beginPosition);
            }
            
            // Only '=', '>' and '<' pass as one character; the two-character forms are completed
            // inside ReadBoolOperatorItem.
            if (_nodeFactory.CheckIsBoolOperatorName(c.Value.ToString()))
            {
                return ReadBoolOperatorItem(beginPosition);
            }

            if ((c == '(') || (c == ')'))
            {
                return ReadBracketItem(beginPosition);
            }

            // ';' separates function arguments and is returned as the Comma token type.
            if (c == ';')
            {
                return ReadCommaItem(beginPosition);
            }

            throw new Exception($"Недопустимый символ '{c}' на позиции {_position+1}");
        }

        private bool IsCharSpace(char value)
        {
            return (value == ' ');
        }

        /// <summary>
        /// Takes the longest run of digits and dots, then parses it with the invariant culture, so
        /// '.' is always the decimal mark. A run such as "1.2.3" fails to parse and throws.
        /// </summary>
        private ExpressionItem ReadNumericItem(int beginPosition)
        {
            var sb = new StringBuilder();

            while (true)
            {
                var c = PeekNextChar();
                if ((c == null) || !IsNumeric(c.Value))
                {
                    break;
                }
                ReadNextChar();
                sb.Append(c);
            }

            var txt = sb.ToString();

            double value;
            if (!double.TryParse(txt, 
                System.Globalization.NumberStyles.Any, 
                System.Globalization.CultureInfo.InvariantCulture, 
                out value))
            {
                throw new Exception($"Не удалось прочитать число '{txt}' на позиции {beginPosition}");
            }

            var ret = new ExpressionItem
            {
                Text = sb.ToString(),
                Type = ExpressionItemType.Numeric,
                Position = beginPosition,
                DoubleValue = value
            };
            return ret;
        }

        /// <summary>
        /// Takes the longest run of ASCII letters and lowercases it, so "MAX" and "max" match
        /// alike. Letters stop at a digit, so "max2" yields "max" followed by the number 2.
        /// </summary>
        private ExpressionItem ReadLatinItem(int beginPosition)
        {
            var sb = new StringBuilder();

            while (true)
            {
                var c = PeekNextChar();
                if ((c == null) || !IsLatin(c.Value))
                {
                    break;
                }
                ReadNextChar();
                sb.Append(c);
            }

            var txt = sb.ToString().ToLower();

            // The word "null" becomes a numeric token with no value, which allows an empty value
            // to be written as a constant.
            if (txt == "null")
            {
                return new ExpressionItem
                {
                    Text = txt,
                    Type = ExpressionItemType.Numeric,
                    Position = beginPosition,
                    DoubleValue = null
                };
            }

            if (_nodeFactory.CheckIsFunctionName(txt))
            {
                return new ExpressionItem
                {
                    Text = txt,
                    Type = ExpressionItemType.Function,
                    Position = beginPosition
                };
            }

            if (_nodeFactory.CheckIsBoolOperatorName(txt))
            {
                return new ExpressionItem
                {
                    Text = txt,
                    Type = ExpressionItemType.Operator,
                    Position = beginPosition
                };
            }

            // Any word that is neither "null", a function name nor "and"/"or" throws an exception.
            throw new Exception($"Неизвестный оператор '{txt}' на позиции {beginPosition}");
        }

        /// <summary>
        /// Reads "[name]" and returns the name without brackets. The name may contain Latin
        /// letters, Cyrillic letters from А–Я and а–я, digits, spaces and '_'. An empty name, or a
        /// name longer than 20 characters, throws an exception.
        /// </summary>
        private ExpressionItem ReadVariableItem(int beginPosition)
        {
            var sb = new StringBuilder();

            
            ReadNextChar();// здесь '[' - пропускаем
            // A lone '[' at the very end is reported against the bracket's own position.
            if (IsEnd())
            {
                throw new Exception($"Не найдена ']' для соответствующей '[' на позиции {beginPosition}");
            }

            while (true)
            {
                var c = PeekNextChar();
                if ((c == ']'))
                {
                    break;
                }
                if ((c == null))
                {
                    throw new Exception($"Не найдена ']' для соответствующей '[' на позиции {beginPosition}");
                }
                if (!IsAvailableForVariable(c.Value))
                {
                    // The reported position is 1-based and points at the rejected character, not
                    // at the '['.
                    throw new Exception($"Недопустимый для переменной символ '{c.Value}' на позиции {GetPosition()+1}");
                }
                ReadNextChar();
                sb.Append(c);
            }

            var varName = sb.ToString();

            if (string.IsNullOrEmpty(varName))
            {
                throw new Exception($"Пустое название переменной на позиции {beginPosition}");
            }

            if (varName.Length > 20)
            {
                throw new Exception($"Переменная '{varName}' на позиции {beginPosition} длиннее 20 символов");
            }

            // Consumes the closing ']' so that the next read starts after it.
            ReadNextChar(); // здесь ']' - пропускаем

            return new ExpressionItem
            {
                Text = varName,
                Type = ExpressionItemType.Variable,
                Position = beginPosition
            };
        }

        private ExpressionItem ReadMathOperatorItem(int beginPosition)
        {
            var sb = new StringBuilder();

            
            // The factory already accepted this character, so exactly one character makes up the
            // token.
            var c = ReadNextChar();

            sb.Append(c);
            

            return new ExpressionItem
            {
                Text = sb.ToString(),
                Type = ExpressionItemType.Operator,
                Position = beginPosition
            };
        }

        /// <summary>
        /// Reads one comparison character and takes a second only if the pair is itself an operator
        /// name. So "&lt;=", "&gt;=" and "&lt;&gt;" become one token, while "=&lt;" gives "=" and
        /// then "&lt;".
        /// </summary>
        private ExpressionItem ReadBoolOperatorItem(int beginPosition)
        {
            var sb = new StringBuilder();

            var c = ReadNextChar();

            sb.Append(c);

            var next = PeekNextChar();
            if (next != null)
            {
                var next2 = $"{c}{next}";
                if (_nodeFactory.CheckIsBoolOperatorName(next2))
                {
                    c = ReadNextChar();
                    sb.Append(c);
                }
            }

            return new ExpressionItem
            {
                Text = sb.ToString(),
                Type = ExpressionItemType.Operator,
                Position = beginPosition
            };
        }

        private ExpressionItem ReadBracketItem(int beginPosition)
        {
            var sb = new StringBuilder();
            
            var c = ReadNextChar();

            sb.Append(c);
            

            return new ExpressionItem
            {
                Text = sb.ToString(),
                Type = ((c == '(') ? ExpressionItemType.OpenBracket : ExpressionItemType.CloseBracket),
                Position = beginPosition
            };
        }

        private ExpressionItem ReadCommaItem(int beginPosition)
        {
            var sb = new StringBuilder();
           
            var c = ReadNextChar();

            sb.Append(c);
            
            return new ExpressionItem
            {
                Text = sb.ToString(),
                Type = ExpressionItemType.Comma,
                Position = beginPosition
            };
        }

        /// <summary>
        /// Accepts ASCII digits and '.' only; exponent letters and signs are not part of a numeric
        /// run.
        /// </summary>
        private bool IsNumeric(char symbol)
        {
            return (((symbol <= '9') && (symbol >= '0')) || (symbol == '.'));
        }

        /// <summary>
        /// ASCII letters only; a Cyrillic letter outside brackets ends up in the "invalid
        /// character" exception.
        /// </summary>
        private bool IsLatin(char symbol)
        {
            return (((symbol >= 'A') && (symbol <= 'Z')) || ((symbol >= 'a') && (symbol <= 'z')));
        }

        private bool IsAvailableForVariable(char symbol)
        {
            return (((symbol >= 'A') && (symbol <= 'Z')) 
                || ((symbol >= 'a') && (symbol <= 'z'))
                || ((symbol >= 'А') && (symbol <= 'Я'))
                || ((symbol >= 'а') && (symbol <= 'я'))
                || ((symbol >= '0') && (symbol <= '9'))
                || (symbol == ' ')
                || (symbol == '_')
                );
        }
    }
}
