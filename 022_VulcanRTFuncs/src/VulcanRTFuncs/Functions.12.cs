/*
 * Provides database runtime functions that sit over the VODB* workarea calls and the RDD layer.
 * Most public functions unpack a positional argument array, fill in defaults, call the matching
 * VODB* or Ord* routine and, if it reports failure, pass the function name to DoError and return
 * what DoError gives back. The copy and join functions share one error pattern. They install a
 * temporary error block and run inside EnterBeginSequence/ExitBeginSequence. They raise errors
 * through WrapForThrow and convert what they catch with UnwrapCaught. They stamp the error with
 * their own FuncSym, close any target area they opened, and hand the error to the previous error
 * block. The current workarea is shared state, so each of these functions records the area it
 * started in and reselects it afterwards.
 */
namespace VulcanRTFuncs
{
    using System.Runtime.CompilerServices;

    public sealed partial class Functions
    {
        /// <summary>
        /// Makes a usual throwable. If the value inside is already an Exception, it is returned
        /// unchanged. Any other value, such as a string or number, is boxed in
        /// VulcanWrappedException so that UnwrapCaught can give back the original value later.
        /// </summary>
        private static System.Exception WrapForThrow(Vulcan.__Usual value)
        {
            object raised = Vulcan.__Usual.ToObject(value);
            if (!(raised is System.Exception))
            {
                raised = new Vulcan.Internal.VulcanWrappedException(raised);
            }
            return (System.Exception)raised;
        }

        private static Vulcan.__Usual UnwrapCaught(System.Exception caught)
        {
            // A RuntimeWrappedException carries a thrown object that is not an Exception, so that
            // object is taken out before the checks below.
            object error = caught is RuntimeWrappedException ? ((RuntimeWrappedException)caught).WrappedException : caught;
            // This reverses WrapForThrow. For example, a string passed to WrapForThrow comes back
            // here as a usual holding that same string, not the wrapper.
            if (error is Vulcan.Internal.VulcanWrappedException)
            {
                error = ((Vulcan.Internal.VulcanWrappedException)error).value;
            }
            else if (!(error is Vulcan.Error) && error is System.Exception)
            {
                // Other .NET exceptions are turned into an Error. Callers can then set FuncSym on
                // the result, and an Error that was thrown directly passes through unchanged.
                error = Vulcan.Error._WrapRawException((System.Exception)error);
            }
            return new Vulcan.__Usual(error);
        }

        /// <summary>
        /// Makes the alias given as a symbol the current area, falling back to the current alias
        /// symbol when the argument is missing or NIL, and returns the uint result of
        /// VODBSymSelect.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "sAlias" })]
        public static uint DBSymSelect(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual alias = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                alias = args[0];
            }
            // Default only replaces a NIL alias, so a missing argument becomes Alias0Sym() before
            // the symbol cast below.
            Default(ref alias, (Vulcan.__Usual)Alias0Sym());
            uint selected = VODBSymSelect((Vulcan.__Symbol)alias);
            return selected;
        }

        /// <summary>
        /// Passes the VODBCommitAll result straight through; unlike DBContinue, a false result is
        /// not routed through DoError.
        /// </summary>
        public static bool DBCommitAll()
        {
            bool result = VODBCommitAll();
            return result;
        }

        /// <summary>
        /// Typical wrapper: a false result from the VODB call is replaced by the return value of
        /// DoError, so the caller gets whatever the error handling decides, cast to bool.
        /// </summary>
        public static bool DBContinue()
        {
            bool result = VODBContinue();
            if (!result)
            {
                result = (bool)DoError("DBCONTINUE");
            }
            return result;
        }

        /// <summary>
        /// Copies records from the current area into a new delimited text file. It builds the
        /// target structure from the chosen fields, creates and opens the file with the DELIM
        /// driver, runs DBTrans from source to target, and then closes the target.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "cFile", "cDelim", "acFields", "cbForCondition", "cbWhileCondition", "nNext", "nRecord", "lRest" })]
        public static bool DBCopyDelim(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual file = default(Vulcan.__Usual), delimiter = default(Vulcan.__Usual), fieldList = default(Vulcan.__Usual),
                forCondition = default(Vulcan.__Usual), whileCondition = default(Vulcan.__Usual), next = default(Vulcan.__Usual),
                record = default(Vulcan.__Usual), rest = default(Vulcan.__Usual);
            // Arguments are positional, and the nesting stops at the first missing index. For
            // example, with three arguments, forCondition through rest all stay at their default
            // NIL values.
            if (args != null && args.Length > 0)
            {
                file = args[0];
                if (args.Length > 1)
                {
                    delimiter = args[1];
                    if (args.Length > 2)
                    {
                        fieldList = args[2];
                        if (args.Length > 3)
                        {
                            forCondition = args[3];
                            if (args.Length > 4)
                            {
                                whileCondition = args[4];
                                if (args.Length > 5)
                                {
                                    next = args[5];
                                    if (args.Length > 6)
                                    {
                                        record = args[6];
                                        if (args.Length > 7)
                                        {
                                            rest = args[7];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            uint sourceSelect;
            // Zero means no target area has been opened yet; the catch block uses this to decide
            // whether there is anything to close.
            uint targetSelect = 0;
            bool copied = false;
            // Calling SetAnsi with no argument reads the current setting so it can be restored on
            // the way out.
            bool ansi = SetAnsi();
            sourceSelect = VODBGetSelect();
            // The previous error block is kept for two reasons: it is restored afterwards, and any
            // caught error is passed to it.
            Vulcan.__Usual oldErrorBlock = (Vulcan.__Usual)__ErrorBlockNoWarning((Vulcan.Codeblock)new Codeblocks.DelimCopyErrorBlock());
            try
            {
                // ExitBeginSequence in the finally block pairs with this call whether the body
                // finishes or throws.
                Vulcan.Internal.CompilerServices.EnterBeginSequence();
                try
                {
                    // With no table open in the current area, the function stops at once with a
                    // command error, before any file is created.
                    if (!Used())
                    {
                        throw WrapForThrow(BuildDbCommandError());
                    }
                    Vulcan.__Array fields = __DBFLEDIT(DBStruct(), (Vulcan.__Array)fieldList, null);
                    // An empty field list raises an argument error, so no empty output file is
                    // ever created.
                    if (Empty((Vulcan.__Usual)fields))
                    {
                        throw WrapForThrow(BuildArgumentError(5u, 3u));
                    }
                    if (Empty(file))
                    {
                        throw WrapForThrow(BuildArgumentError(7u, 1u));
                    }
                    // At returns 0 when there is no dot. For example, "export" becomes
                    // "export.TXT", while "data.csv" is left as it is.
                    uint dotPos = At(".", (string)file);
                    if (Empty((Vulcan.__Usual)dotPos))
                    {
                        file += (Vulcan.__Usual)".TXT";
                    }
                    // This value is read while the source area is still current, before DBCreate
                    // opens the target.
                    bool fileIsAnsi = (bool)DBInfo(new Vulcan.__Usual[] { (Vulcan.__Usual)25 });
                    // The new file is opened with the DELIM driver under an alias made unique from
                    // the file name, and the delimiter argument is passed last.
                    DBCreate(new Vulcan.__Usual[] { file, (Vulcan.__Usual)fields, (Vulcan.__Usual)"DELIM", (Vulcan.__Usual)true, (Vulcan.__Usual)__UniqueAlias((string)file), delimiter });
                    // ANSI mode is only switched on here, never off. The original setting comes
                    // back through SetAnsi(ansi) at the end.
                    if (!ansi && fileIsAnsi)
                    {
                        SetAnsi(true);
                    }
                    // This reselects the source area. The area that was current before, the one
                    // DBCreate just opened, is received into targetSelect.
                    VODBSelect(sourceSelect, ref targetSelect);
                    // DBTrans runs from the source area with the target area, the field list and
                    // the caller's scope arguments; its result becomes the return value.
                    copied = DBTrans(new Vulcan.__Usual[] { (Vulcan.__Usual)targetSelect, (Vulcan.__Usual)fields, forCondition, whileCondition, next, record, rest });
                    // The target is closed by selecting it first, because DBCloseArea acts on the
                    // current area; then the source is reselected.
                    VODBSetSelect((int)targetSelect);
                    DBCloseArea();
                    VODBSetSelect((int)sourceSelect);
                }
                finally
                {
                    Vulcan.Internal.CompilerServices.ExitBeginSequence();
                }
            }
            catch (System.Exception caught)
            {
                // The caught exception becomes a usual error, which is then tagged so that the
                // error block sees DBCOPYDELIM as the failing function.
                Vulcan.__Usual error = UnwrapCaught(caught);
                ((Vulcan.Error)Vulcan.__Usual.ToObject(error)).FuncSym = new Vulcan.__Symbol("DBCOPYDELIM");
                // The target file is closed only if DBCreate and the reselect got far enough to
                // record its area.
                if (targetSelect != 0u)
                {
                    VODBSetSelect((int)targetSelect);
                    DBCloseArea();
                    VODBSetSelect((int)sourceSelect);
                }
                // The error goes to the caller's error block. copied keeps whatever value it had,
                // which is false unless DBTrans had already returned true.
                Eval(oldErrorBlock, new Vulcan.__Usual[] { error });
            }
            // This runs after both normal completion and a handled error: it restores the caller's
            // error block and ANSI setting.
            __ErrorBlockNoWarning((Vulcan.Codeblock)oldErrorBlock);
            SetAnsi(ansi);
            return copied;
        }

        /// <summary>
        /// Same flow as DBCopyDelim, but it writes a fixed-width file through the SDF driver, takes
        /// no delimiter, and works out the unique alias before reading the source's DBInfo value.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "cFile", "acFields", "cbForCondition", "cbWhileCondition", "nNext", "nRecord", "lRest" })]
        public static bool DBCopySDF(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual file = default(Vulcan.__Usual), fieldList = default(Vulcan.__Usual), forCondition = default(Vulcan.__Usual),
                whileCondition = default(Vulcan.__Usual), next = default(Vulcan.__Usual), record = default(Vulcan.__Usual),
                rest = default(Vulcan.__Usual);
            // Positional unpacking: each missing trailing argument stays NIL.
            if (args != null && args.Length > 0)
            {
                file = args[0];
                if (args.Length > 1)
                {
                    fieldList = args[1];
                    if (args.Length > 2)
                    {
                        forCondition = args[2];
                        if (args.Length > 3)
                        {
                            whileCondition = args[3];
                            if (args.Length > 4)
                            {
                                next = args[4];
                                if (args.Length > 5)
                                {
                                    record = args[5];
                                    if (args.Length > 6)
                                    {
                                        rest = args[6];
                                    }
                                }
                            }
                        }
                    }
                }
            }

            uint sourceSelect;
            uint targetSelect = 0;
            bool copied = false;
            string alias = "";
            bool ansi = SetAnsi();
            sourceSelect = VODBGetSelect();
            // The error-block swap, sequence guard and cleanup below match DBCopyDelim. Only the
            // codeblock, the argument error numbers and the FuncSym name differ.
            Vulcan.__Usual oldErrorBlock = (Vulcan.__Usual)__ErrorBlockNoWarning((Vulcan.Codeblock)new Codeblocks.SdfCopyErrorBlock());
            try
            {
                Vulcan.Internal.CompilerServices.EnterBeginSequence();
                try
                {
                    if (!Used())
                    {
                        throw WrapForThrow(BuildDbCommandError());
                    }
                    Vulcan.__Array fields = __DBFLEDIT(DBStruct(), (Vulcan.__Array)fieldList, null);
                    if (Empty((Vulcan.__Usual)fields))
                    {
                        throw WrapForThrow(BuildArgumentError(5u, 2u));
                    }
                    if (Empty(file))
                    {
                        throw WrapForThrow(BuildArgumentError(7u, 1u));
                    }
                    uint dotPos = At(".", (string)file);
                    // If the name has no dot, ".TXT" is appended, exactly as in DBCopyDelim.
                    if (Empty((Vulcan.__Usual)dotPos))
                    {
                        file += (Vulcan.__Usual)".TXT";
                    }
                    alias = __UniqueAlias((string)file);
                    bool fileIsAnsi = (bool)DBInfo(new Vulcan.__Usual[] { (Vulcan.__Usual)25 });
                    DBCreate(new Vulcan.__Usual[] { file, (Vulcan.__Usual)fields, (Vulcan.__Usual)"SDF", (Vulcan.__Usual)true, (Vulcan.__Usual)alias });
                    if (!ansi && fileIsAnsi)
                    {
                        SetAnsi(true);
                    }
                    // targetSelect receives the area DBCreate opened, while the source becomes
                    // current again for DBTrans.
                    VODBSelect(sourceSelect, ref targetSelect);
                    copied = DBTrans(new Vulcan.__Usual[] { (Vulcan.__Usual)targetSelect, (Vulcan.__Usual)fields, forCondition, whileCondition, next, record, rest });
                    VODBSetSelect((int)targetSelect);
                    DBCloseArea();
                    VODBSetSelect((int)sourceSelect);
                }
                finally
                {
                    Vulcan.Internal.CompilerServices.ExitBeginSequence();
                }
            }
            catch (System.Exception caught)
            {
                Vulcan.__Usual error = UnwrapCaught(caught);
                ((Vulcan.Error)Vulcan.__Usual.ToObject(error)).FuncSym = new Vulcan.__Symbol("DBCOPYSDF");
                // The SDF target is closed only when its area number was recorded.
                if (targetSelect != 0u)
                {
                    VODBSetSelect((int)targetSelect);
                    DBCloseArea();
                    VODBSetSelect((int)sourceSelect);
                }
                Eval(oldErrorBlock, new Vulcan.__Usual[] { error });
            }
            __ErrorBlockNoWarning((Vulcan.Codeblock)oldErrorBlock);
            SetAnsi(ansi);
            return copied;
        }

        /// <summary>
        /// Creates a new table whose structure is whatever __DBFLEDIT returns for the current
        /// DBStruct and aFields. It returns DBCreate's result without error routing.
        /// </summary>
        public static bool DBCopyStruct(string cFile, Vulcan.__Array aFields)
        {
            bool created = DBCreate(new Vulcan.__Usual[] { (Vulcan.__Usual)cFile, (Vulcan.__Usual)__DBFLEDIT(DBStruct(), aFields, null) });
            return created;
        }

        /// <summary>
        /// Writes the current table's structure as records in a new file created by _DBCreate, one
        /// record per field with name, type, length and decimals columns. It returns the result of
        /// the last DBAppend, or false after an error.
        /// </summary>
        public static bool DBCopyXStruct(string cFile)
        {
            uint oldSelect = 0;
            bool appended = false;
            Vulcan.__Usual oldErrorBlock = (Vulcan.__Usual)__ErrorBlockNoWarning((Vulcan.Codeblock)new Codeblocks.XStructCopyErrorBlock());
            try
            {
                Vulcan.Internal.CompilerServices.EnterBeginSequence();
                try
                {
                    if (!Used())
                    {
                        throw WrapForThrow(BuildDbCommandError());
                    }
                    Vulcan.__Array structure = DBStruct();
                    // Len of the structure array is the number of field rows to write; zero rows
                    // leaves the new file without records.
                    uint fieldCount = Len(structure);
                    // The caller's area is stored in oldSelect before _DBCreate makes another area
                    // current, so it can be restored at the end.
                    VODBSelect(0u, ref oldSelect);
                    _DBCreate(new Vulcan.__Usual[] { (Vulcan.__Usual)cFile });
                    for (uint pos = 1u; pos <= fieldCount; pos++)
                    {
                        // The structure is 1-based in the loop but __GetElement indexes are
                        // 0-based, so row is pos minus one.
                        int row = (int)pos - 1;
                        // character fields longer than 255 keep the high part of the length in the decimals column
                        if (structure.__GetElement(new int[] { row, 1 }) == (Vulcan.__Usual)"C" && structure.__GetElement(new int[] { row, 2 }) > (Vulcan.__Usual)255)
                        {
                            // The decimals column is written first, from the unchanged length. For
                            // a length of 300, decimals becomes 300 / 256 = 1.
                            structure.__SetElement((Vulcan.__Usual)(short)(structure.__GetElement(new int[] { row, 2 }) / (Vulcan.__Usual)256), new int[] { row, 3 });
                            // Only now is the length replaced by the remainder: 300 % 256 = 44, so
                            // length 44 plus decimals 1 × 256 rebuilds 300.
                            structure.__SetElement(structure.__GetElement(new int[] { row, 2 }) % (Vulcan.__Usual)256, new int[] { row, 2 });
                        }
                        // Each field row gets a fresh record in the new area, and the four
                        // __FieldSet calls below fill it.
                        appended = DBAppend();
                        __FieldSet("field_name", structure.__GetElement(new int[] { row, 0 }));
                        __FieldSet("field_type", structure.__GetElement(new int[] { row, 1 }));
                        __FieldSet("field_len", structure.__GetElement(new int[] { row, 2 }));
                        __FieldSet("field_dec", structure.__GetElement(new int[] { row, 3 }));
                    }
                    // The new area is closed and the caller's area reselected only if the current
                    // area changed.
                    if (VODBGetSelect() != oldSelect)
                    {
                        DBCloseArea();
                        VODBSetSelect((int)oldSelect);
                    }
                }
                finally
                {
                    Vulcan.Internal.CompilerServices.ExitBeginSequence();
                }
            }
            catch (System.Exception caught)
            {
                Vulcan.__Usual error = UnwrapCaught(caught);
                ((Vulcan.Error)Vulcan.__Usual.ToObject(error)).FuncSym = new Vulcan.__Symbol("DBCOPYXSTRUCT");
                Eval(oldErrorBlock, new Vulcan.__Usual[] { error });
                // Any caught error forces a false return, even if some records had already been
                // appended.
                appended = false;
            }
            __ErrorBlockNoWarning((Vulcan.Codeblock)oldErrorBlock);
            return appended;
        }

        /// <summary>
        /// Removes the characters in TrimChars from the end of s. A null s throws
        /// NullReferenceException from TrimEnd.
        /// </summary>
        public static string RTrim(string s)
        {
            string result = s.TrimEnd(TrimChars);
            return result;
        }

        /// <summary>
        /// Creates an index by passing NIL in OrdCreate's order slot, so only the name, key
        /// expression, key block and unique flag come from the caller.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "cName", "cExpr", "cobExpr", "lUnique" })]
        public static bool DBCreateIndex(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual name = default(Vulcan.__Usual), expression = default(Vulcan.__Usual),
                expressionBlock = default(Vulcan.__Usual), unique = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                name = args[0];
                if (args.Length > 1)
                {
                    expression = args[1];
                    if (args.Length > 2)
                    {
                        expressionBlock = args[2];
                        if (args.Length > 3)
                        {
                            unique = args[3];
                        }
                    }
                }
            }
            // OrdCreate takes name, order, expression, block and unique in that order;
            // DBCreateOrder below fills the same slots but supplies the order too.
            bool created = OrdCreate(new Vulcan.__Usual[] { name, Vulcan.__Usual._NIL, expression, expressionBlock, unique });
            return created;
        }

        /// <summary>
        /// Same as DBCreateIndex except the first argument is passed as the order, in OrdCreate's
        /// second slot.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "uOrder", "cName", "cExpr", "cobExpr", "lUnique" })]
        public static bool DBCreateOrder(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual order = default(Vulcan.__Usual), name = default(Vulcan.__Usual), expression = default(Vulcan.__Usual),
                expressionBlock = default(Vulcan.__Usual), unique = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                order = args[0];
                if (args.Length > 1)
                {
                    name = args[1];
                    if (args.Length > 2)
                    {
                        expression = args[2];
                        if (args.Length > 3)
                        {
                            expressionBlock = args[3];
                            if (args.Length > 4)
                            {
                                unique = args[4];
                            }
                        }
                    }
                }
            }
            bool created = OrdCreate(new Vulcan.__Usual[] { name, order, expression, expressionBlock, unique });
            return created;
        }

        /// <summary>
        /// Deletes the current record; failure goes through DoError.
        /// </summary>
        public static bool DBDelete()
        {
            bool result = VODBDelete();
            if (!result)
            {
                result = (bool)DoError("DBDELETE");
            }
            return result;
        }

        /// <summary>
        /// Kept only for callers that still use it: dwBytes is ignored and the function returns 0
        /// every time.
        /// </summary>
        [System.Obsolete("'SetMaxThreadDynSpace()' is not supported and has no effect", false)]
        public static uint SetMaxThreadDynSpace(uint dwBytes)
        {
            uint result = 0u;
            return result;
        }

        /// <summary>
        /// Turns a structure array into DBFFIELD records. It reads columns 0 to 3 of each row as
        /// name, type, length and decimals, in that order.
        /// </summary>
        internal static Vulcan.RDD.DBFFIELD[] BuildDbfFields(Vulcan.__Array aStru)
        {
            // Length is the number of rows, so an empty structure gives an empty DBFFIELD array.
            int count = aStru.Length;
            Vulcan.RDD.DBFFIELD[] fields = new Vulcan.RDD.DBFFIELD[count];
            for (int row = 0; row < count; row++)
            {
                fields[row] = new Vulcan.RDD.DBFFIELD(
                    (string)aStru.__GetElement(new int[] { row, 0 }),
                    (string)aStru.__GetElement(new int[] { row, 1 }),
                    (uint)aStru.__GetElement(new int[] { row, 2 }),
                    (uint)aStru.__GetElement(new int[] { row, 3 }));
            }
            return fields;
        }

        /// <summary>
        /// Removes an order from its bag. A numeric order is first replaced by a value looked up
        /// with VODBOrderInfo, so OrdDestroy receives that value instead of the number.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "uOrder", "cOrdBag" })]
        public static bool DBDeleteOrder(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual order = default(Vulcan.__Usual), orderBag = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                order = args[0];
                if (args.Length > 1)
                {
                    orderBag = args[1];
                }
            }
            // Orders given as non-numeric values are passed to OrdDestroy unchanged.
            if (IsNumeric(order))
            {
                Vulcan.__Usual orderName = Vulcan.__Usual._NIL;
                VODBOrderInfo(5u, "", order, ref orderName);
                order = orderName;
            }
            bool deleted = OrdDestroy(new Vulcan.__Usual[] { order, orderBag });
            return deleted;
        }

        /// <summary>
        /// Returns RDDName for the current area.
        /// </summary>
        public static string DBDriver()
        {
            string driver = RDDName();
            return driver;
        }

        /// <summary>
        /// Evaluates a block over the records in scope of the current area. The lRest argument is
        /// checked before the VODBEval call.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "uBlock", "uCobFor", "uCobWhile", "nNext", "nRecNo", "lRest" })]
        public static bool DBEval(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual block = default(Vulcan.__Usual), forCondition = default(Vulcan.__Usual), whileCondition = default(Vulcan.__Usual),
                next = default(Vulcan.__Usual), recordNumber = default(Vulcan.__Usual), rest = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                block = args[0];
                if (args.Length > 1)
                {
                    forCondition = args[1];
                    if (args.Length > 2)
                    {
                        whileCondition = args[2];
                        if (args.Length > 3)
                        {
                            next = args[3];
                            if (args.Length > 4)
                            {
                                recordNumber = args[4];
                                if (args.Length > 5)
                                {
                                    rest = args[5];
                                }
                            }
                        }
                    }
                }
            }

            // A missing lRest defaults to false. Any other value that is not logical is rejected
            // here with an ArgumentError naming argument 6; it is thrown directly rather than sent
            // to DoError.
            if (IsNil(rest))
            {
                rest = (Vulcan.__Usual)false;
            }
            else if (!IsLogic(rest))
            {
                throw Vulcan.Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:DBEVAL", "lRest", 6u, new Vulcan.__Array(new Vulcan.__Usual[] { rest }));
            }

            // The other scope arguments are passed to VODBEval as given, NIL included.
            bool result = VODBEval(block, forCondition, whileCondition, next, recordNumber, (bool)rest);
            if (!result)
            {
                result = (bool)DoError("DBEVAL");
            }
            return result;
        }

        /// <summary>
        /// Returns the alias of the current area, as Alias0 gives it.
        /// </summary>
        public static string DBF()
        {
            string alias = Alias0();
            return alias;
        }

        /// <summary>
        /// Reads, or with xNewVal sets, a field property. The same usual is passed by reference as
        /// the new value and comes back as the result.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "nOrdinal", "nPos", "xNewVal" })]
        public static Vulcan.__Usual DBFieldInfo(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual ordinal = default(Vulcan.__Usual), position = default(Vulcan.__Usual), value = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                ordinal = args[0];
                if (args.Length > 1)
                {
                    position = args[1];
                    if (args.Length > 2)
                    {
                        value = args[2];
                    }
                }
            }
            // When VODBFieldInfo fails, DoError is called but its return value is dropped, so the
            // caller still gets value.
            if (!VODBFieldInfo((uint)ordinal, (uint)position, ref value))
            {
                DoError("DBFIELDINFO");
            }
            return value;
        }

        /// <summary>
        /// Copies every byte of an open file handle into a newly created file, restores the
        /// handle's position, and returns true. If the file cannot be created, it raises a DBCMD
        /// error tagged DBCOPY.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "hfFrom", "cFile", "cFullPath" })]
        public static unsafe bool DBFileCopy(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual sourceHandle = default(Vulcan.__Usual), file = default(Vulcan.__Usual), fullPath = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                sourceHandle = args[0];
                if (args.Length > 1)
                {
                    file = args[1];
                    if (args.Length > 2)
                    {
                        fullPath = args[2];
                    }
                }
            }

            // A target name without a dot takes the last four characters of fullPath. For example,
            // "copy" with a full path ending ".DBT" becomes "copy.DBT".
            if (At(".", (string)file) == 0u)
            {
                file += (Vulcan.__Usual)Right((string)fullPath, 4u);
            }

            bool copied;
            void* target = FCreate((string)file);
            // 4294967295 (0xFFFFFFFF) is the handle value treated here as a failed create.
            if ((ulong)target == 4294967295UL)
            {
                Vulcan.Error error = new Vulcan.Error(1u);
                error.SubSystem = "DBCMD";
                error.GenCode = 21u;
                error.OsCode = DOSError();
                error.FuncSym = new Vulcan.__Symbol("DBCOPY");
                error.FileName = FPathName();
                error.Throw(new Vulcan.__Usual[0]);
                // This line is reached only if Throw returns control, and then the function
                // reports false.
                copied = false;
            }
            else
            {
                // position original at BOF
                uint savedPosition = (uint)FSeek3((void*)sourceHandle, 0, 1u);
                FSeek3((void*)sourceHandle, 0, 0u);

                // get 32K buffer
                uint bytesRead = 32768u;
                void* buffer = MemAlloc(bytesRead);

                // copy until a short read
                while (bytesRead == 32768u)
                {
                    // A 70000-byte source is read as 32768, 32768 and 4464 bytes, and the short
                    // last read ends the loop. When the size is an exact multiple of 32768, a
                    // final read of 0 bytes ends it instead, with a zero-length write.
                    bytesRead = FRead3((void*)sourceHandle, buffer, 32768u);
                    FWrite3(target, buffer, bytesRead);
                }

                // free buffer
                MemFree(buffer);

                // close up
                FClose(target);

                // Success is reported without checking the byte counts of the reads and writes.
                copied = true;

                // restore position at old
                FSeek3((void*)sourceHandle, (int)savedPosition, 0u);
            }
            return copied;
        }

        /// <summary>
        /// Returns the filter expression text of the current area from VODBFilter.
        /// </summary>
        public static string DBFilter()
        {
            string filter = VODBFilter();
            return filter;
        }

        /// <summary>
        /// Returns the current area number; no error routing is needed.
        /// </summary>
        public static uint DBGetSelect()
        {
            uint selected = VODBGetSelect();
            return selected;
        }

        /// <summary>
        /// Moves to the last record; failure goes through DoError.
        /// </summary>
        public static bool DBGoBottom()
        {
            bool result = VODBGoBottom();
            if (!result)
            {
                result = (bool)DoError("DBGOBOTTOM");
            }
            return result;
        }

        /// <summary>
        /// Reads, or with xNewVal sets, an area property by ordinal, and returns the by-reference
        /// value.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "nOrdinal", "xNewVal" })]
        public static Vulcan.__Usual DBInfo(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual ordinal = default(Vulcan.__Usual), value = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                ordinal = args[0];
                if (args.Length > 1)
                {
                    value = args[1];
                }
            }
            // As in DBFieldInfo, DoError's result is ignored and value is returned whether or not
            // the call succeeded.
            if (!VODBInfo((uint)ordinal, ref value))
            {
                DoError("DBINFO");
            }
            return value;
        }

        /// <summary>
        /// Builds a new table from every pairing of a record in the current area with a record in
        /// the area named by cAlias for which forCondition is true. With M main records and N join
        /// records, the condition runs M × N times.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "cAlias", "cFile", "aFields", "uCobFor" })]
        public static bool DBJoin(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual alias = default(Vulcan.__Usual), file = default(Vulcan.__Usual),
                fieldList = default(Vulcan.__Usual), forCondition = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                alias = args[0];
                if (args.Length > 1)
                {
                    file = args[1];
                    if (args.Length > 2)
                    {
                        fieldList = args[2];
                        if (args.Length > 3)
                        {
                            forCondition = args[3];
                        }
                    }
                }
            }

            // With no condition, a default codeblock from Codeblocks is used; for each pair it
            // decides whether DBJoinAppend is called.
            if (IsNil(forCondition))
            {
                forCondition = (Vulcan.__Usual)(Vulcan.Codeblock)new Codeblocks.JoinDefaultCondition();
            }

            // Both area numbers start at zero so the catch block and the final cleanup can tell
            // whether they were ever set.
            uint mainSelect = 0;
            uint targetSelect = 0;
            bool result = false;
            Vulcan.__Usual oldErrorBlock = (Vulcan.__Usual)__ErrorBlockNoWarning((Vulcan.Codeblock)new Codeblocks.JoinErrorBlock());
            Vulcan._JOINLIST joinList = default(Vulcan._JOINLIST);
            try
            {
                Vulcan.Internal.CompilerServices.EnterBeginSequence();
                try
                {
                    mainSelect = VODBGetSelect();
                    // Select gives 0 when the alias names no open area, which becomes an argument
                    // error.
                    uint joinSelect = Select(new Vulcan.__Usual[] { alias });
                    if (joinSelect == 0u)
                    {
                        throw WrapForThrow(BuildArgumentError(1u, 7u));
                    }
                    // The main area is reselected after the Select call, so that __TargetFields
                    // and DBCreate run from it.
                    VODBSetSelect((int)mainSelect);

                    // __TargetFields returns the target structure and fills joinList by reference;
                    // the later DBJoinAppend calls use that list.
                    Vulcan.__Array fields = __TargetFields((string)alias, (Vulcan.__Array)fieldList, ref joinList);
                    // An empty field list throws an Error directly, with no defaulting, retry or
                    // substitution allowed. UnwrapCaught leaves an Error as it is.
                    if (Empty((Vulcan.__Usual)fields))
                    {
                        Vulcan.Error error = new Vulcan.Error();
                        error.SubSystem = "DBCMD";
                        error.GenCode = 1u;
                        error.SubCode = 1035u;
                        error.Severity = 2u;
                        error.CanDefault = false;
                        error.CanRetry = false;
                        error.CanSubstitute = false;
                        throw error;
                    }

                    // DBCreate is called with an empty driver name and an empty alias, and opens
                    // the new file.
                    DBCreate(new Vulcan.__Usual[] { file, (Vulcan.__Usual)fields, (Vulcan.__Usual)"", (Vulcan.__Usual)true, (Vulcan.__Usual)"" });
                    // Reselects the main area and stores the newly opened area in targetSelect.
                    VODBSelect(mainSelect, ref targetSelect);

                    // The join list has to know the destination area before the first append.
                    joinList.uiDestSel = targetSelect;

                    // result ends up holding the last DBGoTop result, not a count or a record of
                    // whether anything was appended.
                    result = DBGoTop();
                    while (!EOF())
                    {
                        VODBSetSelect((int)joinSelect);
                        result = DBGoTop();
                        // The inner loop rewinds the join area for every main record, which is how
                        // every pair is visited.
                        while (!EOF())
                        {
                            VODBSetSelect((int)mainSelect);
                            // The condition is evaluated with the main area current, which suits
                            // blocks that read main-area fields without an alias.
                            if ((bool)Eval(forCondition, new Vulcan.__Usual[0]))
                            {
                                DBJoinAppend(targetSelect, joinList);
                            }
                            VODBSetSelect((int)joinSelect);
                            // The join area is skipped with itself current. The main area is
                            // advanced only after the inner loop reaches EOF.
                            DBSkip(new Vulcan.__Usual[] { (Vulcan.__Usual)1 });
                        }
                        VODBSetSelect((int)mainSelect);
                        DBSkip(new Vulcan.__Usual[] { (Vulcan.__Usual)1 });
                    }
                }
                finally
                {
                    Vulcan.Internal.CompilerServices.ExitBeginSequence();
                }
            }
            catch (System.Exception caught)
            {
                Vulcan.__Usual error = UnwrapCaught(caught);
                ((Vulcan.Error)Vulcan.__Usual.ToObject(error)).FuncSym = new Vulcan.__Symbol("DBJOIN");
                if (targetSelect != 0u)
                {
                    VODBSetSelect((int)targetSelect);
                    DBCloseArea();
                    // Zeroing targetSelect here stops the cleanup after the catch from closing the
                    // same area a second time.
                    targetSelect = 0u;
                }
                VODBSetSelect((int)mainSelect);
                Eval(oldErrorBlock, new Vulcan.__Usual[] { error });
            }

            __ErrorBlockNoWarning((Vulcan.Codeblock)oldErrorBlock);
            // On success, the target area is closed here, after the error block has been restored.
            if (targetSelect != 0u)
            {
                VODBSetSelect((int)targetSelect);
                DBCloseArea();
            }
            VODBSetSelect((int)mainSelect);
            return result;
        }

        /// <summary>
        /// Appends one joined record to area nSelect using the field mapping in struList; failure
        /// goes through DoError.
        /// </summary>
        public static bool DBJoinAppend(uint nSelect, Vulcan._JOINLIST struList)
        {
            bool result = VODBJoinAppend(nSelect, struList);
            if (!result)
            {
                result = (bool)DoError("DBJOINAPPEND");
            }
            return result;
        }

        /// <summary>
        /// Searches for the first record that matches the condition and returns whether one was
        /// found, not just whether the search ran.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "uCobFor", "uCobWhile", "nNext", "uRecId", "lRest" })]
        public static bool DBLocate(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual forCondition = default(Vulcan.__Usual), whileCondition = default(Vulcan.__Usual), next = default(Vulcan.__Usual),
                recordId = default(Vulcan.__Usual), rest = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                forCondition = args[0];
                if (args.Length > 1)
                {
                    whileCondition = args[1];
                    if (args.Length > 2)
                    {
                        next = args[2];
                        if (args.Length > 3)
                        {
                            recordId = args[3];
                            if (args.Length > 4)
                            {
                                rest = args[4];
                            }
                        }
                    }
                }
            }

            // A missing lRest defaults to false.
            if (IsNil(rest))
            {
                rest = (Vulcan.__Usual)false;
            }

            // Without a while condition, a default codeblock from Codeblocks is used.
            if (IsNil(whileCondition))
            {
                whileCondition = (Vulcan.__Usual)(Vulcan.Codeblock)new Codeblocks.LocateDefaultCondition();
            }
            else
            {
                // Any while condition given by the caller forces lRest to true, overriding the
                // caller's value.
                rest = (Vulcan.__Usual)true;
            }

            if (IsNil(next))
            {
                next = (Vulcan.__Usual)0;
            }

            // A NIL nNext has been turned into 0 above, so the int cast always has a number to
            // convert.
            bool found = VODBLocate(forCondition, whileCondition, (int)next, recordId, (bool)rest);
            if (!found)
            {
                found = (bool)DoError("DBLOCATE");
            }
            else
            {
                // When the search ran, its true result is replaced by VODBFound, so a search that
                // matched nothing returns false without calling DoError.
                found = VODBFound();
            }
            return found;
        }

        /// <summary>
        /// Works out a field position and returns the DBInfo value for ordinal 104 and that
        /// position.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "xField" })]
        public static Vulcan.__Usual DBMemoField(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual field = default(Vulcan.__Usual);
            uint fieldPos = 0;
            if (args != null && args.Length > 0)
            {
                field = args[0];
            }

            // A number is used as the position, a symbol or string is looked up by name, and any
            // other argument picks the first field whose type is "M".
            if (IsNumeric(field))
            {
                fieldPos = (uint)field;
            }
            else if (IsSymbol(field))
            {
                fieldPos = FieldPosSym((Vulcan.__Symbol)field);
            }
            else if (IsString(field))
            {
                fieldPos = FieldPos((string)field);
            }
            else
            {
                // If no field has type "M", fieldPos stays 0 and is still passed to DBInfo.
                uint fieldCount = FCount();
                for (uint pos = 1u; pos <= fieldCount; pos++)
                {
                    if (DBFieldInfo(new Vulcan.__Usual[] { (Vulcan.__Usual)pos, (Vulcan.__Usual)2 }) == (Vulcan.__Usual)"M")
                    {
                        fieldPos = pos;
                        break;
                    }
                }
            }

            // With a bad position, the result depends on DBInfo's own DoError handling.
            Vulcan.__Usual memoHandle = DBInfo(new Vulcan.__Usual[] { (Vulcan.__Usual)104, (Vulcan.__Usual)fieldPos });
            return memoHandle;
        }

        /// <summary>
        /// Reads, or with xNewVal sets, an order property. It normalizes the bag name and order and
        /// adds extra handling for ordinal 38.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "nOrdinal", "cBagName", "uOrder", "xNewVal" })]
        public static Vulcan.__Usual DBOrderInfo(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual ordinal = default(Vulcan.__Usual), bagName = default(Vulcan.__Usual),
                order = default(Vulcan.__Usual), value = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                ordinal = args[0];
                if (args.Length > 1)
                {
                    bagName = args[1];
                    if (args.Length > 2)
                    {
                        order = args[2];
                        if (args.Length > 3)
                        {
                            value = args[3];
                        }
                    }
                }
            }

            // Any bag name that is not a string, NIL included, becomes an empty string before the
            // string cast below.
            if (!IsString(bagName))
            {
                bagName = (Vulcan.__Usual)"";
            }

            // An empty order name is treated the same as no order.
            if (IsString(order))
            {
                if (Len(order) == 0u)
                {
                    order = Vulcan.__Usual._NIL;
                }
            }

            bool evaluateResult = false;
            // Ordinal 38 is sent to VODBOrderInfo as ordinal 2, and the string it returns is then
            // evaluated.
            if (ordinal == (Vulcan.__Usual)38)
            {
                evaluateResult = true;
                ordinal = (Vulcan.__Usual)2;
            }

            // VODBOrderInfo's return value is ignored here, so a failure is not sent to DoError.
            VODBOrderInfo((uint)ordinal, (string)bagName, order, ref value);
            if (evaluateResult)
            {
                if (IsString(value))
                {
                    if (Len(value) == 0u)
                    {
                        value = Vulcan.__Usual._NIL;
                    }
                    else
                    {
                        // A non-empty string is run through Evaluate and the result replaces it,
                        // while an empty one gives NIL. Any value that is not a string is returned
                        // unchanged.
                        value = Evaluate((string)value);
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Runs VODBPack; failure goes through DoError.
        /// </summary>
        public static bool DBPack()
        {
            bool result = VODBPack();
            if (!result)
            {
                result = (bool)DoError("DBPACK");
            }
            return result;
        }

        /// <summary>
        /// Runs VODBRecall for the current record; failure goes through DoError.
        /// </summary>
        public static bool DBRecall()
        {
            bool result = VODBRecall();
            if (!result)
            {
                result = (bool)DoError("DBRECALL");
            }
            return result;
        }

        /// <summary>
        /// Reads, or with xNewVal sets, a record property for uRecID. The by-reference value is
        /// returned without checking VODBRecordInfo's result.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "nOrdinal", "uRecID", "xNewVal" })]
        public static Vulcan.__Usual DBRecordInfo(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual ordinal = default(Vulcan.__Usual), recordId = default(Vulcan.__Usual), value = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                ordinal = args[0];
                if (args.Length > 1)
                {
                    recordId = args[1];
                    if (args.Length > 2)
                    {
                        value = args[2];
                    }
                }
            }
            VODBRecordInfo((uint)ordinal, recordId, ref value);
            return value;
        }

        /// <summary>
        /// Rebuilds the open orders through OrdListRebuild and returns its result.
        /// </summary>
        public static bool DBReindex()
        {
            bool result = OrdListRebuild();
            return result;
        }

        /// <summary>
        /// Returns the relation expression text for the given relation number, defaulting to 1.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "nRelation" })]
        public static string DBRelation(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual relation = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                relation = args[0];
            }

            string text = "";
            // Default replaces only NIL, so DBRelation() asks for relation 1.
            Default(ref relation, (Vulcan.__Usual)1);

            if (!VODBRelation((uint)relation, ref text))
            {
                // On failure the text is cleared before DoError, so the caller receives an empty
                // string.
                text = "";
                DoError("DBRELATION");
            }
            return text;
        }

        /// <summary>
        /// Passes uRecord, NIL included, to VODBRLock and returns its result without error routing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "uRecord" })]
        public static bool DBRLock(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual record = default(Vulcan.__Usual);
            if (args != null && args.Length > 0)
            {
                record = args[0];
            }

            bool result = VODBRLock(record);
            return result;
        }

        /// <summary>
        /// Asks the current RDD workarea directly for its field count. It returns 0 when there is
        /// no current workarea or when Info fails.
        /// </summary>
        public static uint FCount()
        {
            uint result = 0u;
            object info = null;
            if (Vulcan.RDD.RDDBase.CurrentWorkarea != null && Vulcan.RDD.RDDBase.CurrentWorkarea.Info(Vulcan.RDD.DBInfo.DBI_FCOUNT, ref info))
            {
                // Convert.ToUInt32 accepts any convertible numeric box that Info places in info.
                result = System.Convert.ToUInt32(info);
            }
            return result;
        }

        /// <summary>
        /// Returns an array of the locked record numbers, or null if the lock count cannot be read.
        /// </summary>
        public static Vulcan.__Array DBRLockList()
        {
            Vulcan.__Array locks = null;
            Vulcan.__Usual lockCount = (Vulcan.__Usual)0;
            // The count read here sets the size of the result array and the number of entries
            // copied.
            if (!VODBInfo(31u, ref lockCount))
            {
                DoError("DBRLOCKLIST");
            }
            else
            {
                // The DBInfo result for ordinal 8 is unboxed as a uint array of record numbers.
                uint[] records = (uint[])Vulcan.__Usual.ToObject(DBInfo(new Vulcan.__Usual[] { (Vulcan.__Usual)8 }));
                locks = ArrayNew(new Vulcan.__Usual[] { lockCount });

                // pos runs from 1 up to lockCount and fills 0-based slots. For example, a count of
                // 3 copies records[0], records[1] and records[2] into locks[0] to locks[2].
                for (uint pos = 1u; !((Vulcan.__Usual)pos > lockCount); pos++)
                {
                    locks.__SetElement((Vulcan.__Usual)records[(int)pos - 1], (int)pos - 1);
                }
            }
            return locks;
        }
    }
}
