/*
 * Helper routines that work on unmanaged structures through raw pointers and fixed byte offsets,
 * with every pointer stored as a 32-bit int. Most of them serve growable tables and lists of
 * fixed-size records (40, 60, 120, 276 and 352 bytes), which share one header: capacity at offset
 * 0, count at 4, element buffer at 8. Appenders grow the buffer to count+1 first, then write at
 * index count, then raise count, so the index they return is the new element's position. The rest
 * are stream-buffer and codecvt members that report no work, string builders that stage short
 * appends, XML field lookups over parallel name and value sets, and file-name filter matching.
 */
using std;

internal partial class Module
{
	/// <summary>
	/// Nothing is converted. Both mid pointers are set to the start of their ranges, so the caller
	/// sees zero source characters consumed and zero destination characters written, and the fixed
	/// status 3 comes back whatever the input.
	/// </summary>
	public static unsafe int CodecvtConvert(std.codecvt* codecvt, int* state, sbyte* _First1, sbyte* last1, sbyte** _Mid1, sbyte* _First2, sbyte* last2, sbyte** _Mid2)
	{
		*(int*)_Mid1 = (int)_First1;
		*(int*)_Mid2 = (int)_First2;
		return 3;
	}

	/// <summary>
	/// Writes nothing and leaves mid untouched, returning the same status 3 as CodecvtConvert.
	/// </summary>
	public static unsafe int CodecvtUnshift(std.codecvt* codecvt, int* state, sbyte* first, sbyte* last, sbyte** mid)
	{
		return 3;
	}

	/// <summary>
	/// Puts the string in its empty inline state: 15 into the capacity word at 24, 0 into the
	/// length at 20, and a terminator into the first byte of the inline area at 4. StringTidy
	/// restores exactly this state.
	/// </summary>
	public static unsafe std.basic_string* StringConstruct(std.basic_string* str)
	{
		*(int*)((uint)str + 24u) = 15;
		*(int*)((uint)str + 20u) = 0;
		*(sbyte*)((uint)str + 4u) = 0;
		return str;
	}

	/// <summary>
	/// Writes nothing and hands back the same pointer.
	/// </summary>
	public static unsafe std.allocator* AllocatorConstruct(std.allocator* allocator)
	{
		return allocator;
	}

	public static unsafe void IosInit(std.basic_ios* stream, std.basic_streambuf* _Strbuf, bool _Isstd)
	{
		// Base initialisation runs before any of this object's own fields at 40, 44 and 48 are
		// written.
		Module.ios_base_Init((std.ios_base*)stream);
		*(int*)((uint)stream + 40u) = (int)_Strbuf;
		*(int*)((uint)stream + 44u) = 0;
		*(sbyte*)((uint)stream + 48u) = Module.basic_ios_widen(stream, 32);
		// A null stream buffer is not rejected here. Bit 4 is ORed into the state word at offset 8
		// and passed to ios_base_clear with false, so the stream starts with that bit set.
		if (*(int*)((uint)stream + 40u) == 0)
		{
			int state = *(int*)((uint)stream + 8u) | 4 | 4;
			Module.ios_base_clear((std.ios_base*)stream, state, false);
		}
		// Only standard streams go through ios_base_Addstd; for any other stream the word at offset 4 is
		// cleared instead.
		if (_Isstd)
		{
			Module.ios_base_Addstd((std.ios_base*)stream);
		}
		else
		{
			*(int*)((uint)stream + 4u) = 0;
		}
	}

	/// <summary>
	/// The iterator is a single word holding the raw character pointer; ConstIteratorPointer reads
	/// the same word back.
	/// </summary>
	public static unsafe std.basic_string.iterator* IteratorConstruct(std.basic_string.iterator* iterator, sbyte* _Ptr)
	{
		*(int*)iterator = (int)_Ptr;
		return iterator;
	}

	public static unsafe sbyte* ConstIteratorPointer(std.basic_string.const_iterator* iterator)
	{
		return (sbyte*)*(int*)iterator;
	}

	/// <summary>
	/// Stores whether _Which equals 1 at offset 84, clears the byte at 76 and runs basic_streambuf_Init, then fills
	/// the slots StreambufInit also uses. With a FILE, first-pointer slots 16 and 20 get the FILE
	/// address plus 8, next-pointer slots 32 and 36 get the FILE address itself, and count slots 48
	/// and 52 get the address plus 4, so get and put both work through the FILE's own buffer
	/// fields. Without a FILE those six slots are left as basic_streambuf_Init left them.
	/// </summary>
	public static unsafe void FilebufInit(std.basic_filebuf* filebuf, _iobuf* _File, int _Which)
	{
		*(bool*)((uint)filebuf + 84u) = (_Which == 1);
		*(sbyte*)((uint)filebuf + 76u) = 0;
		Module.basic_streambuf_Init((std.basic_streambuf*)filebuf);
		if (_File != null)
		{
			_iobuf* countField = (_iobuf*)((uint)_File + 4u);
			_iobuf* baseField = (_iobuf*)((uint)_File + 8u);
			*(int*)((uint)filebuf + 16u) = (int)baseField;
			*(int*)((uint)filebuf + 20u) = (int)baseField;
			*(int*)((uint)filebuf + 32u) = (int)_File;
			*(int*)((uint)filebuf + 36u) = (int)_File;
			*(int*)((uint)filebuf + 48u) = (int)countField;
			*(int*)((uint)filebuf + 52u) = (int)countField;
		}
		*(int*)((uint)filebuf + 88u) = (int)_File;
		*(int*)((uint)filebuf + 80u) = basic_filebuf_Stinit;
		*(int*)((uint)filebuf + 64u) = basic_filebuf_Stinit;
		*(int*)((uint)filebuf + 60u) = 0;
	}

	/// <summary>
	/// Stores the addresses of the six caller-owned pointer and count variables, not their values,
	/// so later changes to those variables are seen through the stream buffer.
	/// </summary>
	public static unsafe void StreambufInit(std.basic_streambuf* streambuf, sbyte** _Gf, sbyte** _Gn, int* _Gc, sbyte** _Pf, sbyte** _Pn, int* _Pc)
	{
		*(int*)((uint)streambuf + 16u) = (int)_Gf;
		*(int*)((uint)streambuf + 20u) = (int)_Pf;
		*(int*)((uint)streambuf + 32u) = (int)_Gn;
		*(int*)((uint)streambuf + 36u) = (int)_Pn;
		*(int*)((uint)streambuf + 48u) = (int)_Gc;
		*(int*)((uint)streambuf + 52u) = (int)_Pc;
	}

	/// <summary>
	/// Same one-word layout as IteratorConstruct.
	/// </summary>
	public static unsafe std.basic_string.const_iterator* ConstIteratorConstruct(std.basic_string.const_iterator* iterator, sbyte* _Ptr)
	{
		*(int*)iterator = (int)_Ptr;
		return iterator;
	}

	/// <summary>
	/// MacroTableGrow grows the table to hold count+1 items. The two strings of v, at 0 and 20, are then
	/// copied with DString_Assign into the 40-byte slot at buffer + count*40, and the old count is returned.
	/// Example: with 3 items the new one lands at buffer + 120 and 3 is returned.
	/// </summary>
	public static unsafe int MacroTableAppend(CMacroTable* table, CMacroTableItem* v)
	{
		Module.MacroTableGrow(table, *(int*)((uint)table + 4u) + 1);
		int item = *(int*)((uint)table + 4u) * 40 + *(int*)((uint)table + 8u);
		Module.DString_Assign((DString*)item, (DString*)v);
		Module.DString_Assign((DString*)(item + 20), (DString*)((uint)v + 20u));
		int count = *(int*)((uint)table + 4u);
		*(int*)((uint)table + 4u) = count + 1;
		return count;
	}

	/// <summary>
	/// Auto-growing indexer, which requires i to be non-negative. An index at or past the capacity
	/// at offset 0 grows the list via ToIndexListGrow, and an index at or past count raises count to i+1. So
	/// asking for index 5 of an empty list leaves count at 6.
	/// </summary>
	public static unsafe ToIndexItem* ToIndexListAt(CToIndexList* list, int i)
	{
		if (i >= *(int*)list)
		{
			Module.ToIndexListGrow(list, i + 1);
		}
		if (i >= *(int*)((uint)list + 4u))
		{
			*(int*)((uint)list + 4u) = i + 1;
		}
		// Items sit 276 bytes apart from the buffer pointer at offset 8.
		return (ToIndexItem*)(i * 276 + *(int*)((uint)list + 8u));
	}

	/// <summary>
	/// Same append pattern as MacroTableAppend, with 276-byte items copied by ToIndexItemCopy; returns the
	/// index written.
	/// </summary>
	public static unsafe int ToIndexListAppend(CToIndexList* list, ToIndexItem* v)
	{
		Module.ToIndexListGrow(list, *(int*)((uint)list + 4u) + 1);
		Module.ToIndexItemCopy((ToIndexItem*)(*(int*)((uint)list + 4u) * 276 + *(int*)((uint)list + 8u)), v);
		int count = *(int*)((uint)list + 4u);
		*(int*)((uint)list + 4u) = count + 1;
		return count;
	}

	/// <summary>
	/// Empties the table by zeroing count. When the word at 364 is nonzero, it also overwrites
	/// every allocated slot with the template item at offset 12; it walks up to the capacity at
	/// offset 0, not the old count.
	/// </summary>
	public static unsafe void TextFieldTableClear(CTextFieldTable* table)
	{
		*(int*)((uint)table + 4u) = 0;
		if (*(int*)((uint)table + 364u) != 0)
		{
			int index = 0;
			if (0 < *(int*)table)
			{
				CTextFieldTable* defaultItem = (CTextFieldTable*)((uint)table + 12u);
				CTextFieldTable* items = (CTextFieldTable*)((uint)table + 8u);
				int offset = 0;
				do
				{
					// Slots are 352 bytes apart. Each one is reset through TextFieldItemAssign, so
					// its strings, string set and flag bytes all come from the template.
					TextFieldItemAssign((CTextFieldTableItem*)(*(int*)items + offset), (CTextFieldTableItem*)defaultItem);
					index++;
					offset += 352;
				}
				while (index < *(int*)table);
			}
		}
	}

	/// <summary>
	/// TextFieldTableGrow grows the table before the write, so the slot at index count exists; returns that index.
	/// </summary>
	public static unsafe int TextFieldTableAppend(CTextFieldTable* table, CTextFieldTableItem* v)
	{
		Module.TextFieldTableGrow(table, *(int*)((uint)table + 4u) + 1);
		TextFieldItemAssign((CTextFieldTableItem*)(*(int*)((uint)table + 4u) * 352 + *(int*)((uint)table + 8u)), v);
		int count = *(int*)((uint)table + 4u);
		*(int*)((uint)table + 4u) = count + 1;
		return count;
	}

	/// <summary>
	/// Same clearing rule as TextFieldTableClear, with the reset switch at offset 72 and 60-byte
	/// slots. Each slot gets the template's string at 0 and its string set at 20.
	/// </summary>
	public static unsafe void UserThesaurusTableClear(CUserThesaurusTable* table)
	{
		*(int*)((uint)table + 4u) = 0;
		if (*(int*)((uint)table + 72u) != 0)
		{
			int index = 0;
			if (0 < *(int*)table)
			{
				CUserThesaurusTable* defaultItem = (CUserThesaurusTable*)((uint)table + 12u);
				CUserThesaurusTable* defaultSynonyms = (CUserThesaurusTable*)((uint)defaultItem + 20u);
				CUserThesaurusTable* items = (CUserThesaurusTable*)((uint)table + 8u);
				int offset = 0;
				do
				{
					int item = *(int*)items + offset;
					Module.DString_Assign((DString*)item, (DString*)defaultItem);
					Module.DStringSet_Assign((DStringSet*)(item + 20), (DStringSet*)defaultSynonyms);
					index++;
					offset += 60;
				}
				while (index < *(int*)table);
			}
		}
	}

	/// <summary>
	/// After UserThesaurusTableGrow grows the table, v's string and string set are copied into the 60-byte slot at
	/// index count; that index is returned.
	/// </summary>
	public static unsafe int UserThesaurusTableAppend(CUserThesaurusTable* table, CUserThesaurusItem* v)
	{
		Module.UserThesaurusTableGrow(table, *(int*)((uint)table + 4u) + 1);
		int item = *(int*)((uint)table + 4u) * 60 + *(int*)((uint)table + 8u);
		Module.DString_Assign((DString*)item, (DString*)v);
		Module.DStringSet_Assign((DStringSet*)(item + 20), (DStringSet*)((uint)v + 20u));
		int count = *(int*)((uint)table + 4u);
		*(int*)((uint)table + 4u) = count + 1;
		return count;
	}

	/// <summary>
	/// Only stores the pointer at offset 56 and copies nothing, so t must stay valid for as long as
	/// the table uses it.
	/// </summary>
	public static unsafe void MacroTableAttach(CMacroTable* table, CMacroTableItem* t)
	{
		*(int*)((uint)table + 56u) = (int)t;
	}

	/// <summary>
	/// Creates the facet lazily, only when the caller passes a slot that is still null. Eight bytes
	/// are allocated and codecvt_Construct constructs the facet there. If the allocation returns null, the slot
	/// receives null and nothing throws. The method always returns 2.
	/// </summary>
	public static unsafe uint CodecvtGetCategory(std.locale.facet** _Ppf)
	{
		if (_Ppf != null && *(int*)_Ppf == 0)
		{
			std.codecvt* memory = (std.codecvt*)Module.@new(8u);
			bool constructed = false;
			std.codecvt* facet;
			try
			{
				if (memory != null)
				{
					facet = Module.codecvt_Construct(memory, 0u);
				}
				else
				{
					facet = null;
				}
				constructed = true;
			}
			finally
			{
				// constructed stays false only when codecvt_Construct throws, so the raw memory is freed in
				// exactly that case before the exception leaves.
				if (!constructed)
				{
					Module.delete(memory);
				}
			}
			*(int*)_Ppf = (int)facet;
		}
		return 2u;
	}

	/// <summary>
	/// Takes nothing from the locale info.
	/// </summary>
	public static unsafe void CodecvtInit(std.codecvt* codecvt, std._Locinfo* _Lobj)
	{
	}

	/// <summary>
	/// Stores t at offset 100 without copying, like MacroTableAttach.
	/// </summary>
	public static unsafe void SplitRulesTableAttach(CSplitRulesTable* table, CSplitRulesTableItem* t)
	{
		*(int*)((uint)table + 100u) = (int)t;
	}

	/// <summary>
	/// Stores t at offset 368 without copying.
	/// </summary>
	public static unsafe void TextFieldTableAttach(CTextFieldTable* table, CTextFieldTableItem* t)
	{
		*(int*)((uint)table + 368u) = (int)t;
	}

	/// <summary>
	/// Stores t at offset 76 without copying.
	/// </summary>
	public static unsafe void UserThesaurusTableAttach(CUserThesaurusTable* table, CUserThesaurusItem* t)
	{
		*(int*)((uint)table + 76u) = (int)t;
	}

	/// <summary>
	/// Stores t at offset 60 without copying.
	/// </summary>
	public static unsafe void StemmingRulesAttach(CStemmingRuleTable* table, CStemmingRule* t)
	{
		*(int*)((uint)table + 60u) = (int)t;
	}

	/// <summary>
	/// Reports no characters available.
	/// </summary>
	public static unsafe int StreambufShowManyc(std.basic_streambuf* streambuf)
	{
		return 0;
	}

	/// <summary>
	/// Together with CodecvtEncoding and CodecvtAlwaysNoConv, this reports one byte per character
	/// and no conversion, which matches CodecvtConvert leaving data untouched.
	/// </summary>
	public static unsafe int CodecvtMaxLength(std.codecvt_base* codecvt)
	{
		return 1;
	}

	public static unsafe int CodecvtEncoding(std.codecvt_base* codecvt)
	{
		return 1;
	}

	public static unsafe bool CodecvtAlwaysNoConv(std.codecvt_base* codecvt)
	{
		return true;
	}

	/// <summary>
	/// The id value is the object's only word.
	/// </summary>
	public static unsafe std.locale.id* LocaleIdConstruct(std.locale.id* id, uint _Val)
	{
		*(int*)id = (int)_Val;
		return id;
	}

	/// <summary>
	/// Copies the int at 40, then the strings at 20 and 0; the three fields do not overlap, so the
	/// order has no effect.
	/// </summary>
	public static unsafe CStemmingRule* StemmingRuleAssign(CStemmingRule* rule, CStemmingRule* other)
	{
		*(int*)((uint)rule + 40u) = *(int*)((uint)other + 40u);
		Module.DString_Assign((DString*)((uint)rule + 20u), (DString*)((uint)other + 20u));
		Module.DString_Assign((DString*)rule, (DString*)other);
		return rule;
	}

	/// <summary>
	/// Member-wise copy of the 352-byte item: strings at 0, 100 and 200 via DString_CopyFrom, the string set at
	/// 300 via DStringSet_Assign, then the int at 340, the four flag bytes at 348 to 351 and the packed word at
	/// 344. The flag bytes are copied as they are, not re-derived from 344 through
	/// TextFieldItemUnpackFlags.
	/// </summary>
	public static unsafe CTextFieldTableItem* TextFieldItemAssign(CTextFieldTableItem* item, CTextFieldTableItem* other)
	{
		Module.DString_CopyFrom((DString*)item, (DString*)other);
		Module.DString_CopyFrom((DString*)((uint)item + 100u), (DString*)((uint)other + 100u));
		Module.DString_CopyFrom((DString*)((uint)item + 200u), (DString*)((uint)other + 200u));
		Module.DStringSet_Assign((DStringSet*)((uint)item + 300u), (DStringSet*)((uint)other + 300u));
		*(int*)((uint)item + 340u) = *(int*)((uint)other + 340u);
		*(byte*)((uint)item + 348u) = *((byte*)((uint)other + 348u));
		*(byte*)((uint)item + 349u) = *((byte*)((uint)other + 349u));
		*(byte*)((uint)item + 350u) = *((byte*)((uint)other + 350u));
		*(byte*)((uint)item + 351u) = *((byte*)((uint)other + 351u));
		*(int*)((uint)item + 344u) = *(int*)((uint)other + 344u);
		return item;
	}

	/// <summary>
	/// Uses DString_CopyFrom, the routine TextFieldItemAssign uses for its strings, where the other assigns use
	/// DString_Assign.
	/// </summary>
	public static unsafe DString80* DString80Assign(DString80* str, DString80* other)
	{
		Module.DString_CopyFrom((DString*)str, (DString*)other);
		return str;
	}

	/// <summary>
	/// A macro item's 40 bytes are two strings, at 0 and 20.
	/// </summary>
	public static unsafe CMacroTableItem* MacroItemAssign(CMacroTableItem* item, CMacroTableItem* other)
	{
		Module.DString_Assign((DString*)item, (DString*)other);
		Module.DString_Assign((DString*)((uint)item + 20u), (DString*)((uint)other + 20u));
		return item;
	}

	/// <summary>
	/// Overflow, pbackfail and underflow all return -1, so this buffer never accepts, takes back or
	/// supplies a character.
	/// </summary>
	public static unsafe int StreambufOverflow(std.basic_streambuf* streambuf, int ch)
	{
		return -1;
	}

	public static unsafe int StreambufPbackfail(std.basic_streambuf* streambuf, int ch)
	{
		return -1;
	}

	public static unsafe int StreambufUnderflow(std.basic_streambuf* streambuf)
	{
		return -1;
	}

	/// <summary>
	/// The result is filled with the _BADOFF offset, the _Fpz position and the fpos_Stz state, whatever
	/// the arguments.
	/// </summary>
	public static unsafe std.fpos* StreambufSeekOff(std.basic_streambuf* streambuf, std.fpos* result, int offset, int way, int mode)
	{
		*(int*)result = Module._BADOFF;
		*(long*)((uint)result + 8u) = Module._Fpz;
		*(int*)((uint)result + 16u) = Module.fpos_Stz;
		return result;
	}

	/// <summary>
	/// Same fixed result as StreambufSeekOff.
	/// </summary>
	public static unsafe std.fpos* StreambufSeekPos(std.basic_streambuf* streambuf, std.fpos* result, std.fpos position, int mode)
	{
		*(int*)result = Module._BADOFF;
		*(long*)((uint)result + 8u) = Module._Fpz;
		*(int*)((uint)result + 16u) = Module.fpos_Stz;
		return result;
	}

	/// <summary>
	/// Ignores the buffer and returns itself.
	/// </summary>
	public static unsafe std.basic_streambuf* StreambufSetBuf(std.basic_streambuf* streambuf, sbyte* buffer, int count)
	{
		return streambuf;
	}

	/// <summary>
	/// Always returns 0.
	/// </summary>
	public static unsafe int StreambufSync(std.basic_streambuf* streambuf)
	{
		return 0;
	}

	public static unsafe void StreambufImbue(std.basic_streambuf* streambuf, std.locale* locale)
	{
	}

	/// <summary>
	/// A capacity of 16 or more means offset 4 holds a heap pointer, which is freed; a smaller
	/// capacity means the text is inline and nothing is freed. The string is then reset to the
	/// state StringConstruct sets. Example: capacity 31 frees the block; capacity 15 frees nothing.
	/// </summary>
	public static unsafe void StringTidy(std.basic_string* str)
	{
		if (16u <= (uint)*(int*)((uint)str + 24u))
		{
			Module.delete((void*)*(int*)((uint)str + 4u));
		}
		*(int*)((uint)str + 24u) = 15;
		*(int*)((uint)str + 20u) = 0;
		*(sbyte*)((uint)str + 4u) = 0;
	}

	/// <summary>
	/// A null wide pointer goes to DString_SetUnicodeChars with length 0 instead of being measured with wcslen.
	/// </summary>
	public static unsafe void WStringToString(DWString* source, DString* dest)
	{
		ushort* text = (ushort*)*(int*)source;
		int len;
		if (text != null)
		{
			len = (int)Module.wcslen(text);
		}
		else
		{
			len = 0;
		}
		Module.DString_SetUnicodeChars(dest, text, len);
	}

	/// <summary>
	/// With fCheckIfUnique set, the entry is refused with -1 when IndexLibraryFindPath finds its first key, or IndexLibraryFindName
	/// finds its second key (the int at offset 24), already present. Otherwise IndexLibraryEntryAssign copies the
	/// 120-byte entry into the slot at index count and 0 is returned, not the index.
	/// </summary>
	public static unsafe int IndexLibraryAdd(CIndexLibrary* library, IndexLibraryEntry* e, int fCheckIfUnique)
	{
		if (fCheckIfUnique != 0)
		{
			int firstKey = *(int*)e;
			if (Module.IndexLibraryFindPath(library, firstKey) != -1)
			{
				return -1;
			}
			int secondKey = *(int*)((uint)e + 24u);
			if (Module.IndexLibraryFindName(library, secondKey) != -1)
			{
				return -1;
			}
		}
		// The library is grown through IndexLibraryEntryListGrow as a list, so library and entry list share the
		// capacity, count and buffer header.
		Module.IndexLibraryEntryListGrow((CIndexLibraryEntryList*)library, *(int*)((uint)library + 4u) + 1);
		Module.IndexLibraryEntryAssign((IndexLibraryEntry*)(*(int*)((uint)library + 4u) * 120 + *(int*)((uint)library + 8u)), e);
		*(int*)((uint)library + 4u) = *(int*)((uint)library + 4u) + 1;
		return 0;
	}

	/// <summary>
	/// Same append without the uniqueness check; returns the new item's index.
	/// </summary>
	public static unsafe int IndexLibraryEntryListAppend(CIndexLibraryEntryList* list, IndexLibraryEntry* v)
	{
		Module.IndexLibraryEntryListGrow(list, *(int*)((uint)list + 4u) + 1);
		Module.IndexLibraryEntryAssign((IndexLibraryEntry*)(*(int*)((uint)list + 4u) * 120 + *(int*)((uint)list + 8u)), v);
		int count = *(int*)((uint)list + 4u);
		*(int*)((uint)list + 4u) = count + 1;
		return count;
	}

	/// <summary>
	/// The value is read at the index where XmlReaderFindField matched the name, from the value set
	/// at offset 128. Returns 0 after DWStringSetFromUtf8 copies it, or -1 when the field is absent or its value is
	/// null; in those cases value is left untouched.
	/// </summary>
	public static unsafe int XmlReaderGetValue(CXmlReader* reader, CXmlReader.Selection* subset, sbyte* fieldName, DWString* value)
	{
		int index = XmlReaderFindField(reader, fieldName, subset);
		if (index >= 0)
		{
			sbyte* text = Module.DStringSet_GetAt((DStringSet*)((uint)reader + 128u), index);
			if (text != null)
			{
				Module.DWStringSetFromUtf8(value, text, -1);
				return 0;
			}
		}
		return -1;
	}

	/// <summary>
	/// Auto-grows like ToIndexListAt, with 120-byte entries.
	/// </summary>
	public static unsafe IndexLibraryEntry* IndexLibraryAt(CIndexLibrary* library, int i)
	{
		if (i >= *(int*)library)
		{
			Module.IndexLibraryEntryListGrow((CIndexLibraryEntryList*)library, i + 1);
		}
		if (i >= *(int*)((uint)library + 4u))
		{
			*(int*)((uint)library + 4u) = i + 1;
		}
		return (IndexLibraryEntry*)(i * 120 + *(int*)((uint)library + 8u));
	}

	/// <summary>
	/// Same auto-growing rule for the plain entry list.
	/// </summary>
	public static unsafe IndexLibraryEntry* IndexLibraryEntryListAt(CIndexLibraryEntryList* list, int i)
	{
		if (i >= *(int*)list)
		{
			Module.IndexLibraryEntryListGrow(list, i + 1);
		}
		if (i >= *(int*)((uint)list + 4u))
		{
			*(int*)((uint)list + 4u) = i + 1;
		}
		return (IndexLibraryEntry*)(i * 120 + *(int*)((uint)list + 8u));
	}

	public static unsafe int IndexLibraryEntryListCount(CIndexLibraryEntryList* list)
	{
		return *(int*)((uint)list + 4u);
	}

	/// <summary>
	/// An index outside 0 to count-1 returns the buffer start, so out-of-range reads alias item 0.
	/// </summary>
	public static unsafe IndexLibraryEntry* IndexLibraryEntryListGet(CIndexLibraryEntryList* list, int i)
	{
		if (i >= 0 && i < *(int*)((uint)list + 4u))
		{
			return (IndexLibraryEntry*)(i * 120 + *(int*)((uint)list + 8u));
		}
		return (IndexLibraryEntry*)*(int*)((uint)list + 8u);
	}

	/// <summary>
	/// An out-of-range index returns the entry embedded at offset 160 of the library, not the
	/// buffer start as IndexLibraryEntryListGet does.
	/// </summary>
	public static unsafe IndexLibraryEntry* IndexLibraryGet(CIndexLibrary* library, int i)
	{
		if (i >= 0 && i < *(int*)((uint)library + 4u))
		{
			return (IndexLibraryEntry*)(i * 120 + *(int*)((uint)library + 8u));
		}
		return (IndexLibraryEntry*)((uint)library + 160u);
	}

	public static unsafe int IndexLibraryCount(CIndexLibrary* library)
	{
		return *(int*)((uint)library + 4u);
	}

	public static unsafe int XmlMakerWithFileName(CXmlMaker* maker, ushort* fn)
	{
		return Module.XmlMakerSaveToFile(maker, fn);
	}

	/// <summary>
	/// Stores s, clears the fields at 20 and 24, then looks for '&lt;' (ASCII 60) in the stored
	/// text through DString_Find. If the '&lt;' is past position 0, the character after it decides the rest:
	/// '+' (ASCII 43) sets 1 at offset 24, anything else goes through atoi into offset 20, and DString_Truncate
	/// is then given that position. Example: a text ending "&lt;3" puts 3 at 20, while "&lt;+" sets
	/// 24. A non-numeric suffix gives 0.
	/// </summary>
	public static unsafe void ToIndexItemSet(ToIndexItem* item, sbyte* s)
	{
		Module.DString_Assign((DString*)item, s);
		*(int*)((uint)item + 24u) = 0;
		*(int*)((uint)item + 20u) = 0;
		int pos = Module.DString_Find((DString*)item, 60);
		if (pos > 0)
		{
			// The suffix address is built from the text buffer pointer at offset 12.
			sbyte* suffix = (sbyte*)(pos + *(int*)((uint)item + 12u) + 1);
			if (*suffix == 43)
			{
				*(int*)((uint)item + 24u) = 1;
			}
			else
			{
				*(int*)((uint)item + 20u) = Module.atoi(suffix);
			}
			Module.DString_Truncate((DString*)item, pos);
		}
	}

	/// <summary>
	/// Blank values write no element at all.
	/// </summary>
	public static unsafe void XmlMakerStoreIfNotBlank(CXmlMaker* maker, sbyte* fieldName, sbyte* value)
	{
		if (!strIsBlank(value))
		{
			XmlMakerStore(maker, fieldName, value);
		}
	}

	/// <summary>
	/// A value of zero writes no element; otherwise XmlMaker_StoreInt stores the number.
	/// </summary>
	public static unsafe void XmlMakerStoreIfNonZero(CXmlMaker* maker, sbyte* fieldName, int value)
	{
		if (value != 0)
		{
			Module.XmlMaker_StoreInt(maker, fieldName, value);
		}
	}

	public static unsafe int FieldSetCount(CXmlReader.FieldSet* set)
	{
		return *(int*)((uint)set + 4u);
	}

	/// <summary>
	/// A selection is an inclusive index range, first at 0 and last at 4. It is empty when first
	/// exceeds last, as in the 0..-1 range SelectionConstruct creates.
	/// </summary>
	public static unsafe int SelectionIsEmpty(CXmlReader.Selection* selection)
	{
		return (*(int*)selection > *(int*)((uint)selection + 4u)) ? 1 : 0;
	}

	public static unsafe int SelectionIsEmptyConst(CXmlReader.Selection* selection)
	{
		return (*(int*)selection > *(int*)((uint)selection + 4u)) ? 1 : 0;
	}

	public static unsafe DString80* DString80Assign(DString80* str, sbyte* s)
	{
		Module.DString_Assign((DString*)str, s);
		return str;
	}

	/// <summary>
	/// Spreads bits 1, 2 and 3 of the word at 344 into the bytes at 348, 349 and 350. The byte at
	/// 351 is set only when bits 1 and 2 are both clear. Bit 0 and bits above 3 are ignored.
	/// Example: flags 6 gives 1, 1, 0, 0; flags 8 gives 0, 0, 1, 1.
	/// </summary>
	public static unsafe void TextFieldItemUnpackFlags(CTextFieldTableItem* item)
	{
		uint flags = (uint)*(int*)((uint)item + 344u);
		byte bit1 = (byte)(flags >> 1 & 1u);
		*(byte*)((uint)item + 348u) = bit1;
		byte bit2 = (byte)(flags >> 2 & 1u);
		*(byte*)((uint)item + 349u) = bit2;
		*(sbyte*)((uint)item + 350u) = (sbyte)(flags >> 3 & 1u);
		byte neither;
		if (bit1 == 0 && bit2 == 0)
		{
			neither = 1;
		}
		else
		{
			neither = 0;
		}
		*(byte*)((uint)item + 351u) = neither;
	}

	/// <summary>
	/// Tries the patterns in order and stops at the first nonzero WildcardMatchIgnoreCase result, which is returned; an
	/// empty set returns 0. A pattern containing a backslash (92) or slash (47) is tested against
	/// fullName, any other pattern against tail alone.
	/// </summary>
	public static unsafe int MatchesAnyFilter(sbyte* fullName, sbyte* tail, DStringSet* set)
	{
		int matched = 0;
		int index = 0;
		if (0 < Module.DStringSet_GetCount(set))
		{
			while (matched == 0)
			{
				sbyte* pattern = Module.DStringSet_GetAt(set, index);
				if (Module.strchr(pattern, 92) == null && Module.strchr(pattern, 47) == null)
				{
					matched = Module.WildcardMatchIgnoreCase(tail, pattern);
				}
				else
				{
					matched = Module.WildcardMatchIgnoreCase(fullName, pattern);
				}
				index++;
				if (index >= Module.DStringSet_GetCount(set))
				{
					break;
				}
			}
		}
		return matched;
	}

	/// <summary>
	/// Every adder passes the text through FilenameFilterTidyPattern before appending. This set lives at offset 80,
	/// excludes at 40 and includes at 0.
	/// </summary>
	public static unsafe void FilenameFilterAddEx(CFilenameFilter* filterSet, sbyte* ex)
	{
		Module.DStringSet_Append((DStringSet*)((uint)filterSet + 80u), Module.FilenameFilterTidyPattern(filterSet, ex), -1);
	}

	public static unsafe void FilenameFilterAddExclude(CFilenameFilter* filterSet, sbyte* filter)
	{
		Module.DStringSet_Append((DStringSet*)((uint)filterSet + 40u), Module.FilenameFilterTidyPattern(filterSet, filter), -1);
	}

	public static unsafe void FilenameFilterAddInclude(CFilenameFilter* filterSet, sbyte* filter)
	{
		Module.DStringSet_Append((DStringSet*)filterSet, Module.FilenameFilterTidyPattern(filterSet, filter), -1);
	}

	/// <summary>
	/// Both forward slash (47) and backslash (92) count.
	/// </summary>
	public static int IsSlash(sbyte c)
	{
		int result;
		switch (c)
		{
		default:
			result = 0;
			break;
		case 47:
		case 92:
			result = 1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Skips space and the control bytes 9 through 13, stopping at the first other byte or at the
	/// terminator; a null pointer comes back null. Bytes above 127 are negative as sbyte and so are
	/// not skipped.
	/// </summary>
	public static unsafe sbyte* SkipSpaces(sbyte* p)
	{
		while (p != null)
		{
			sbyte c = *p;
			if (c == 0)
			{
				return p;
			}
			int isSpace;
			if (c > 32)
			{
				isSpace = 0;
			}
			else if (c == 32)
			{
				isSpace = 1;
			}
			else if (c >= 9 && c <= 13)
			{
				isSpace = 1;
			}
			else
			{
				isSpace = 0;
			}
			if (isSpace == 0)
			{
				break;
			}
			p = p + 1;
		}
		return p;
	}

	/// <summary>
	/// Uses the first occurrence of name anywhere in tag found by stristr and hands ParseTagAttributeValue the text
	/// right after it. Returns -1 without touching val when name is absent.
	/// </summary>
	public static unsafe int GetTagAttribute(sbyte* tag, sbyte* name, DString* val, int fShouldUrlDecode)
	{
		sbyte* found = Module.stristr(tag, name);
		if (found == null)
		{
			return -1;
		}
		Module.ParseTagAttributeValue(found + (int)Module.strlen(name), val, fShouldUrlDecode);
		return 0;
	}

	public static unsafe int UrlIteratorGetState(CUrlIterator* iterator)
	{
		return *(int*)((uint)iterator + 56u);
	}

	/// <summary>
	/// On a match, DStringSet_Clear clears the destination set and DStringSetAddSplitText refills it from the text, delimiter and
	/// quote. When the field or its value is missing, the set keeps its old contents.
	/// </summary>
	public static unsafe void XmlReaderGetValue(CXmlReader* reader, CXmlReader.Selection* subset, sbyte* fieldName, DStringSet* value, sbyte* delimiter, sbyte quote)
	{
		int index = XmlReaderFindField(reader, fieldName, subset);
		if (index >= 0)
		{
			sbyte* text = Module.DStringSet_GetAt((DStringSet*)((uint)reader + 128u), index);
			if (text != null)
			{
				Module.DStringSet_Clear(value);
				Module.DStringSetAddSplitText(value, text, delimiter, quote, 0);
			}
		}
	}

	/// <summary>
	/// Returns 1 when s is an exact, case-sensitive prefix of text. An empty s always qualifies; a
	/// text shorter than s ends the loop with s unfinished and gives 0. Example: "ab" against "closedFileCount"
	/// gives 1, "closedFileCount" against "ab" gives 0.
	/// </summary>
	public static unsafe int IsPrefixOf(sbyte* s, sbyte* text)
	{
		sbyte* ptr = s;
		if (*ptr != 0)
		{
			do
			{
				sbyte c = *text;
				if (c == 0)
				{
					break;
				}
				if (*ptr != c)
				{
					return 0;
				}
				ptr = ptr + 1;
				text = text + 1;
			}
			while (*ptr != 0);
		}
		return (*ptr == 0) ? 1 : 0;
	}

	/// <summary>
	/// Walks the selection's inclusive range and appends name then value wherever both are
	/// non-blank, so dest alternates name, value; XmlMakerStoreFieldPairs reads that layout back.
	/// </summary>
	public static unsafe void XmlReaderGetFieldPairs(CXmlReader* reader, CXmlReader.Selection* subset, DStringSet* dest)
	{
		int index = *(int*)subset;
		if (index <= *(int*)((uint)subset + 4u))
		{
			CXmlReader* names = (CXmlReader*)((uint)reader + 88u);
			CXmlReader* values = (CXmlReader*)((uint)reader + 128u);
			do
			{
				sbyte* name = Module.DStringSet_GetAt((DStringSet*)names, index);
				sbyte* value = Module.DStringSet_GetAt((DStringSet*)values, index);
				if (!strIsBlank(name) && !strIsBlank(value))
				{
					Module.DStringSet_Append(dest, name, -1);
					Module.DStringSet_Append(dest, value, -1);
				}
				index++;
			}
			while (index <= *(int*)((uint)subset + 4u));
		}
	}

	/// <summary>
	/// Linear _stricmp scan of the names at offset 88 across the inclusive range. Returns the first
	/// matching index, or -1, which is also the result for an empty selection.
	/// </summary>
	public static unsafe int XmlReaderFindField(CXmlReader* reader, sbyte* fieldName, CXmlReader.Selection* subset)
	{
		int index = *(int*)subset;
		CXmlReader* names = (CXmlReader*)((uint)reader + 88u);
		while (index <= *(int*)((uint)subset + 4u))
		{
			if (Module._stricmp(fieldName, Module.DStringSet_GetAt((DStringSet*)names, index)) == 0)
			{
				return index;
			}
			index++;
		}
		return -1;
	}

	/// <summary>
	/// Each element is written as open tag, value, close tag, with the same name on both tags.
	/// </summary>
	public static unsafe void XmlMakerStore(CXmlMaker* maker, sbyte* fieldName, sbyte* value)
	{
		Module.XmlMakerAppendStartTag(maker, fieldName);
		Module.XmlMakerAppendEscapedText(maker, value);
		Module.XmlMakerAppendEndTag(maker, fieldName);
	}

	/// <summary>
	/// i walks the odd positions and takes the name from i-1, so a trailing name with no value is
	/// never written. Example: 5 entries write pairs (0,1) and (2,3) and skip entry 4.
	/// </summary>
	public static unsafe void XmlMakerStoreFieldPairs(CXmlMaker* maker, DStringSet* fieldSet)
	{
		if (1 < Module.DStringSet_GetCount(fieldSet))
		{
			int i = 1;
			do
			{
				sbyte* value = Module.DStringSet_GetAt(fieldSet, i);
				sbyte* name = Module.DStringSet_GetAt(fieldSet, i - 1);
				Module.XmlMakerAppendStartTag(maker, name);
				Module.XmlMakerAppendEscapedText(maker, value);
				Module.XmlMakerAppendEndTag(maker, name);
				i += 2;
			}
			while (i < Module.DStringSet_GetCount(fieldSet));
		}
	}

	/// <summary>
	/// Auto-growing accessor over 4-byte ints, with the same rule as ToIndexListAt.
	/// </summary>
	public static unsafe int* IntArrayAt(CIntArray* array, int i)
	{
		if (i >= *(int*)array)
		{
			Module.IntArray_Grow(array, i + 1);
		}
		if (i >= *(int*)((uint)array + 4u))
		{
			*(int*)((uint)array + 4u) = i + 1;
		}
		return (int*)(i * 4 + *(int*)((uint)array + 8u));
	}

	/// <summary>
	/// Length is read from offset 4 and text from offset 12. Texts under 8192 bytes are appended to
	/// the staging string at offset 96 and then StringBuilder_FlushFullBlocks runs; longer ones go
	/// straight to StringBuilder_AppendBytes, bypassing the staging string.
	/// </summary>
	public static unsafe DStringBuilder* BuilderAppend(DStringBuilder* builder, DString* s)
	{
		int len = *(int*)((uint)s + 4u);
		sbyte* text = (sbyte*)*(int*)((uint)s + 12u);
		if (len < 8192)
		{
			Module.DString_AppendBytes((DString*)((uint)builder + 96u), text, len);
			Module.StringBuilder_FlushFullBlocks(builder);
		}
		else
		{
			Module.StringBuilder_AppendBytes(builder, text, len);
		}
		return builder;
	}

	/// <summary>
	/// Same 8192-byte split as BuilderAppend, but returns the result of StringBuilder_FlushFullBlocks
	/// or StringBuilder_AppendBytes.
	/// </summary>
	public static unsafe bool BuilderWrite(DStringBuilder* builder, sbyte* s, int len)
	{
		if (len < 8192)
		{
			Module.DString_AppendBytes((DString*)((uint)builder + 96u), s, len);
			return Module.StringBuilder_FlushFullBlocks(builder);
		}
		return Module.StringBuilder_AppendBytes(builder, s, len);
	}

	/// <summary>
	/// A null source or zero length returns null without allocating. Otherwise len bytes are copied
	/// into memory from MemAllocator_Allocate, and a null from MemAllocator_Allocate is passed through. No terminator is added.
	/// </summary>
	public static unsafe sbyte* AllocatorDuplicate(CMemAllocator* allocator, sbyte* s, int len)
	{
		if (s != null && len != 0)
		{
			sbyte* copy = Module.MemAllocator_Allocate(allocator, (uint)len);
			if (copy != null)
			{
				Module.memmove(copy, s, (uint)len);
			}
			return copy;
		}
		return null;
	}

	/// <summary>
	/// Single characters always go through the staging string and StringBuilder_FlushFullBlocks.
	/// </summary>
	public static unsafe DStringBuilder* BuilderAppend(DStringBuilder* builder, ushort c)
	{
		Module.DStringAppendWideChar((DString*)((uint)builder + 96u), c);
		Module.StringBuilder_FlushFullBlocks(builder);
		return builder;
	}

	public static unsafe DStringBuilder* BuilderAppend(DStringBuilder* builder, sbyte c)
	{
		Module.DString_AppendChar((DString*)((uint)builder + 96u), c);
		Module.StringBuilder_FlushFullBlocks(builder);
		return builder;
	}

	/// <summary>
	/// s must be non-null and terminated, since strlen measures it.
	/// </summary>
	public static unsafe DStringBuilder* BuilderAppend(DStringBuilder* builder, sbyte* s)
	{
		uint len = Module.strlen(s);
		if ((int)len < 8192)
		{
			Module.DString_AppendBytes((DString*)((uint)builder + 96u), s, (int)len);
			Module.StringBuilder_FlushFullBlocks(builder);
		}
		else
		{
			Module.StringBuilder_AppendBytes(builder, s, (int)len);
		}
		return builder;
	}

	/// <summary>
	/// Zeros the words at 0, 4, 8, 16 and 20, then has IntArray_Grow reserve 32 entries with the set treated
	/// as an int array.
	/// </summary>
	public static unsafe CXmlReader.FieldSet* FieldSetConstruct(CXmlReader.FieldSet* set)
	{
		*(int*)set = 0;
		*(int*)((uint)set + 4u) = 0;
		*(int*)((uint)set + 8u) = 0;
		*(int*)((uint)set + 16u) = 0;
		*(int*)((uint)set + 20u) = 0;
		Module.IntArray_Grow((CIntArray*)set, 32);
		return set;
	}

	/// <summary>
	/// Starts as the empty range 0..-1.
	/// </summary>
	public static unsafe CXmlReader.Selection* SelectionConstruct(CXmlReader.Selection* selection)
	{
		*(int*)selection = 0;
		*(int*)((uint)selection + 4u) = -1;
		return selection;
	}

	public static unsafe int XmlReaderFieldCount(CXmlReader* reader)
	{
		return Module.DStringSet_GetCount((DStringSet*)((uint)reader + 88u));
	}

	/// <summary>
	/// Makes room for n items of itemSize bytes in a table with its capacity at offset 0 and its
	/// buffer at 8. Past the capacity, the buffer is replaced by a zeroed one from malloc for twice the
	/// capacity, or n when that is more; the old slots are moved over byte for byte, so their
	/// strings keep their text buffers, and the old buffer is freed. Returns the old capacity, which
	/// is the first new slot, or -1 when the table did not grow.
	/// </summary>
	public static unsafe int RecordTableGrow(void* table, int n, int itemSize)
	{
		int capacity = *(int*)table;
		if (n <= capacity)
		{
			return -1;
		}
		int size = (n < capacity * 2) ? (capacity * 2) : n;
		int buffer = (int)Module.malloc((uint)(size * itemSize));
		if (buffer == 0)
		{
			return -1;
		}
		if (*(int*)((uint)table + 8u) != 0)
		{
			Module.memmove((void*)buffer, (void*)*(int*)((uint)table + 8u), (uint)(capacity * itemSize));
			Module.free((void*)*(int*)((uint)table + 8u));
		}
		*(int*)((uint)table + 8u) = buffer;
		*(int*)table = size;
		return capacity;
	}

	/// <summary>
	/// Makes room for n 40-byte items through RecordTableGrow; when the word at 52 is set, each new
	/// slot is filled from the template item at 12.
	/// </summary>
	public static unsafe void MacroTableGrow(CMacroTable* table, int n)
	{
		int first = RecordTableGrow(table, n, 40);
		if (first >= 0 && *(int*)((uint)table + 52u) != 0)
		{
			for (int i = first; i < *(int*)table; i++)
			{
				MacroItemAssign((CMacroTableItem*)(*(int*)((uint)table + 8u) + i * 40), (CMacroTableItem*)((uint)table + 12u));
			}
		}
	}

	/// <summary>
	/// Same growth as MacroTableGrow for the 276-byte items of a to-index list; with the word at 288 set, new
	/// slots are copied from the template item at 12 by ToIndexItemCopy.
	/// </summary>
	public static unsafe void ToIndexListGrow(CToIndexList* list, int n)
	{
		int first = RecordTableGrow(list, n, 276);
		if (first >= 0 && *(int*)((uint)list + 288u) != 0)
		{
			for (int i = first; i < *(int*)list; i++)
			{
				Module.ToIndexItemCopy((ToIndexItem*)(*(int*)((uint)list + 8u) + i * 276), (ToIndexItem*)((uint)list + 12u));
			}
		}
	}

	/// <summary>
	/// Same growth as MacroTableGrow for the 352-byte items of a text-field table; with the word at 364 set,
	/// new slots are copied from the template item at 12 by TextFieldItemAssign.
	/// </summary>
	public static unsafe void TextFieldTableGrow(CTextFieldTable* table, int n)
	{
		int first = RecordTableGrow(table, n, 352);
		if (first >= 0 && *(int*)((uint)table + 364u) != 0)
		{
			for (int i = first; i < *(int*)table; i++)
			{
				TextFieldItemAssign((CTextFieldTableItem*)(*(int*)((uint)table + 8u) + i * 352), (CTextFieldTableItem*)((uint)table + 12u));
			}
		}
	}

	/// <summary>
	/// Same growth as MacroTableGrow for the 60-byte items of a user thesaurus table; with the word at 72 set,
	/// new slots get the template's string at 12 and string set at 32.
	/// </summary>
	public static unsafe void UserThesaurusTableGrow(CUserThesaurusTable* table, int n)
	{
		int first = RecordTableGrow(table, n, 60);
		if (first >= 0 && *(int*)((uint)table + 72u) != 0)
		{
			for (int i = first; i < *(int*)table; i++)
			{
				Module.DString_Assign((DString*)(*(int*)((uint)table + 8u) + i * 60), (DString*)((uint)table + 12u));
				Module.DStringSet_Assign((DStringSet*)(*(int*)((uint)table + 8u) + i * 60 + 20), (DStringSet*)((uint)table + 32u));
			}
		}
	}

	/// <summary>
	/// Same growth as MacroTableGrow for the 120-byte entries of an index library list; with the word at 132
	/// set, new slots are copied from the template entry at 12 by IndexLibraryEntryAssign.
	/// </summary>
	public static unsafe void IndexLibraryEntryListGrow(CIndexLibraryEntryList* list, int n)
	{
		int first = RecordTableGrow(list, n, 120);
		if (first >= 0 && *(int*)((uint)list + 132u) != 0)
		{
			for (int i = first; i < *(int*)list; i++)
			{
				Module.IndexLibraryEntryAssign((IndexLibraryEntry*)(*(int*)((uint)list + 8u) + i * 120), (IndexLibraryEntry*)((uint)list + 12u));
			}
		}
	}

	/// <summary>
	/// Member-wise copy of the 276-byte to-index item: strings at 0, 44, 104, 124, 216, 236 and 256
	/// via DString_Assign, the string set at 64 via DStringSet_Assign, the ints at 20 to 40 and 212, and the nested record at
	/// 144 (ints at 144 and 148, string at 152, string set at 172).
	/// </summary>
	public static unsafe ToIndexItem* ToIndexItemCopy(ToIndexItem* item, ToIndexItem* other)
	{
		Module.DString_Assign((DString*)item, (DString*)other);
		*(int*)((uint)item + 20u) = *(int*)((uint)other + 20u);
		*(int*)((uint)item + 24u) = *(int*)((uint)other + 24u);
		Module.DString_Assign((DString*)((uint)item + 104u), (DString*)((uint)other + 104u));
		Module.DString_Assign((DString*)((uint)item + 124u), (DString*)((uint)other + 124u));
		*(int*)((uint)item + 28u) = *(int*)((uint)other + 28u);
		*(int*)((uint)item + 32u) = *(int*)((uint)other + 32u);
		*(int*)((uint)item + 36u) = *(int*)((uint)other + 36u);
		Module.DStringSet_Assign((DStringSet*)((uint)item + 64u), (DStringSet*)((uint)other + 64u));
		*(int*)((uint)item + 144u) = *(int*)((uint)other + 144u);
		*(int*)((uint)item + 148u) = *(int*)((uint)other + 148u);
		Module.DString_Assign((DString*)((uint)item + 152u), (DString*)((uint)other + 152u));
		Module.DStringSet_Assign((DStringSet*)((uint)item + 172u), (DStringSet*)((uint)other + 172u));
		Module.DString_Assign((DString*)((uint)item + 44u), (DString*)((uint)other + 44u));
		*(int*)((uint)item + 212u) = *(int*)((uint)other + 212u);
		Module.DString_Assign((DString*)((uint)item + 216u), (DString*)((uint)other + 216u));
		Module.DString_Assign((DString*)((uint)item + 236u), (DString*)((uint)other + 236u));
		Module.DString_Assign((DString*)((uint)item + 256u), (DString*)((uint)other + 256u));
		*(int*)((uint)item + 40u) = *(int*)((uint)other + 40u);
		return item;
	}

	/// <summary>
	/// Copies a 120-byte library entry: the wide strings at 0 (index path) and 24 (index name) into
	/// the entry's own buffers through DWString_AppendChars, skipped when both already share one text pointer, and
	/// the 72 bytes after them as they are.
	/// </summary>
	public static unsafe IndexLibraryEntry* IndexLibraryEntryAssign(IndexLibraryEntry* entry, IndexLibraryEntry* other)
	{
		for (uint offset = 0u; offset < 48u; offset += 24u)
		{
			DWString* str = (DWString*)((uint)entry + offset);
			DWString* source = (DWString*)((uint)other + offset);
			if (*(int*)str != *(int*)source)
			{
				*(int*)((uint)str + 4u) = 0;
				if (*(int*)str != 0)
				{
					*(ushort*)*(int*)str = 0;
				}
				Module.DWString_AppendChars(str, (ushort*)*(int*)source, *(int*)((uint)source + 4u));
			}
		}
		Module.memmove((void*)((uint)entry + 48u), (void*)((uint)other + 48u), 72u);
		return entry;
	}

	/// <summary>
	/// Index of the first library entry whose index path (the wide text pointer at entry offset 0)
	/// equals key, ignoring case as Windows paths do, or -1.
	/// </summary>
	public static unsafe int IndexLibraryFindPath(CIndexLibrary* library, int key)
	{
		for (int i = 0; i < *(int*)((uint)library + 4u); i++)
		{
			if (Module.wcsicmp((ushort*)*(int*)(i * 120 + *(int*)((uint)library + 8u)), (ushort*)key) == 0)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same search as IndexLibraryFindPath over the index names, the wide text pointers at entry offset 24.
	/// </summary>
	public static unsafe int IndexLibraryFindName(CIndexLibrary* library, int key)
	{
		for (int i = 0; i < *(int*)((uint)library + 4u); i++)
		{
			if (Module.wcsicmp((ushort*)*(int*)(i * 120 + *(int*)((uint)library + 8u) + 24), (ushort*)key) == 0)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Sets the wide string from len bytes of UTF-8 text, len -1 meaning up to the terminator. The
	/// length at 4 is cleared, DWString_EnsureCapacity makes room for len characters (no byte decodes to more than one
	/// UTF-16 unit), and the units and a terminator are written at the text pointer at 0.
	/// </summary>
	public static unsafe void DWStringSetFromUtf8(DWString* str, sbyte* s, int len)
	{
		if (len < 0)
		{
			len = (s != null) ? (int)Module.strlen(s) : 0;
		}
		*(int*)((uint)str + 4u) = 0;
		if (*(int*)str != 0)
		{
			*(ushort*)*(int*)str = 0;
		}
		if (len <= 0 || !Module.DWString_EnsureCapacity(str, len))
		{
			return;
		}
		int count = System.Text.Encoding.UTF8.GetChars((byte*)s, len, (char*)*(int*)str, len);
		*(ushort*)(*(int*)str + count * 2) = 0;
		*(int*)((uint)str + 4u) = count;
	}

	/// <summary>
	/// Appends the UTF-16 character c to the string as UTF-8 through DString_AppendUnicodeChars, so 233 adds the two bytes
	/// 195, 169.
	/// </summary>
	public static unsafe void DStringAppendWideChar(DString* str, int c)
	{
		ushort ch = (ushort)c;
		Module.DString_AppendUnicodeChars(str, &ch, 1);
	}

	/// <summary>
	/// The maker gathers its XML text in the string at offset 0; XmlMakerSaveToFile writes that text to the file
	/// fn, replacing any file of that name. Returns 0, or -1 when the file cannot be created or
	/// written.
	/// </summary>
	public static unsafe int XmlMakerSaveToFile(CXmlMaker* maker, ushort* fn)
	{
		void* handle = Module.CreateFileW(fn, 1073741824u, 0u, null, 2u, 128u, null);
		if ((int)handle == -1)
		{
			return -1;
		}
		uint written = 0u;
		int ok = Module.WriteFile(handle, (void*)*(int*)((uint)maker + 12u), (uint)*(int*)((uint)maker + 4u), &written, null);
		Module.CloseHandle(handle);
		return (ok != 0) ? 0 : -1;
	}

	/// <summary>
	/// Appends the open tag &lt;name&gt; to the maker's text.
	/// </summary>
	public static unsafe void XmlMakerAppendStartTag(CXmlMaker* maker, sbyte* name)
	{
		Module.DString_AppendChar((DString*)maker, 60);
		Module.DString_AppendText((DString*)maker, name);
		Module.DString_AppendChar((DString*)maker, 62);
	}

	/// <summary>
	/// Appends the close tag &lt;/name&gt; and a line end (13, 10), so each element takes one line.
	/// </summary>
	public static unsafe void XmlMakerAppendEndTag(CXmlMaker* maker, sbyte* name)
	{
		Module.DString_AppendChar((DString*)maker, 60);
		Module.DString_AppendChar((DString*)maker, 47);
		Module.DString_AppendText((DString*)maker, name);
		Module.DString_AppendChar((DString*)maker, 62);
		Module.DString_AppendChar((DString*)maker, 13);
		Module.DString_AppendChar((DString*)maker, 10);
	}

	/// <summary>
	/// Appends value as element text: '&amp;' (38), '&lt;' (60) and '&gt;' (62) become &amp;amp;,
	/// &amp;lt; and &amp;gt;, every other byte is copied as it is; a null value adds nothing.
	/// </summary>
	public static unsafe void XmlMakerAppendEscapedText(CXmlMaker* maker, sbyte* value)
	{
		for (sbyte* p = value; p != null && *p != 0; p++)
		{
			if (*p == 38)
			{
				Module.DString_AppendText((DString*)maker, Text("&amp;\0"u8));
			}
			else if (*p == 60)
			{
				Module.DString_AppendText((DString*)maker, Text("&lt;\0"u8));
			}
			else if (*p == 62)
			{
				Module.DString_AppendText((DString*)maker, Text("&gt;\0"u8));
			}
			else
			{
				Module.DString_AppendChar((DString*)maker, *p);
			}
		}
	}

	/// <summary>
	/// Wildcard match of the whole of name against pattern, ignoring ASCII case: '*' (42) matches
	/// any run of bytes, slashes included, '?' (63) matches one byte, and a slash and a backslash
	/// match each other, as IsSlash counts both. Returns 1 on a match and 0 otherwise. Example:
	/// "*.htm" matches "Index.HTM" but not "index.html", and "*/private/*" matches
	/// "http://host/private/a.htm".
	/// </summary>
	public static unsafe int WildcardMatchIgnoreCase(sbyte* name, sbyte* pattern)
	{
		sbyte* starPattern = null;
		sbyte* starName = null;
		while (*name != 0)
		{
			sbyte c = *pattern;
			if (c == 42)
			{
				// A star first matches nothing; the pattern goes on after it.
				pattern++;
				starPattern = pattern;
				starName = name;
				continue;
			}
			if (c != 0 && (c == 63 || Module.AsciiCharToLower(c) == Module.AsciiCharToLower(*name) || (IsSlash(c) != 0 && IsSlash(*name) != 0)))
			{
				pattern++;
				name++;
				continue;
			}
			if (starPattern == null)
			{
				return 0;
			}
			// On a mismatch the last star takes one more byte and the rest is tried again.
			starName++;
			name = starName;
			pattern = starPattern;
		}
		while (*pattern == 42)
		{
			pattern++;
		}
		return (*pattern == 0) ? 1 : 0;
	}

	/// <summary>
	/// Tidies a filter before an adder stores it: the text is copied into the work string at offset
	/// 120 of the filter (after the three sets; the filter's copy leaves it out), loses leading and
	/// trailing spaces and control bytes 9 to 13 through DString_Trim, and that string's text is returned,
	/// valid until the next FilenameFilterTidyPattern on the same filter. Example: "  *.htm\r\n" gives "*.htm".
	/// </summary>
	public static unsafe sbyte* FilenameFilterTidyPattern(CFilenameFilter* filterSet, sbyte* filter)
	{
		DString* work = (DString*)((uint)filterSet + 120u);
		Module.DString_Assign(work, filter);
		Module.DString_Trim(work);
		return (sbyte*)*(int*)((uint)filterSet + 132u);
	}

	/// <summary>
	/// Reads the attribute value that follows an attribute name in a tag into val. Spaces and control
	/// bytes 9 to 13 are skipped, then an '=' (61) must come, or val is left empty: the name was part
	/// of another word. Spaces after the '=' are skipped too. A value opening with '"' (34) or '\''
	/// (39) runs to the same quote or the end of the text; any other value runs to a space, a control
	/// byte 9 to 13, '&gt;' (62) or the end. With fShouldUrlDecode set, each '%' (37) followed by two
	/// hex digits then becomes the byte they give. Example: " = \"a%20b.htm\"&gt;" gives "a b.htm"
	/// when decoding and "a%20b.htm" otherwise.
	/// </summary>
	public static unsafe void ParseTagAttributeValue(sbyte* text, DString* val, int fShouldUrlDecode)
	{
		sbyte* start = SkipSpaces(text);
		if (*start != 61)
		{
			Module.DString_Assign(val, (sbyte*)null);
			return;
		}
		while (*start == 61)
		{
			start = SkipSpaces(start + 1);
		}
		sbyte* end;
		sbyte quote = *start;
		if (quote == 34 || quote == 39)
		{
			start++;
			end = start;
			while (*end != 0 && *end != quote)
			{
				end++;
			}
		}
		else
		{
			end = start;
			while (*end != 0 && *end != 62 && *end != 32 && (*end < 9 || *end > 13))
			{
				end++;
			}
		}
		Module.DString_Assign(val, (sbyte*)null);
		Module.DString_AppendBytes(val, start, (int)(end - start));
		if (fShouldUrlDecode != 0)
		{
			sbyte* s = (sbyte*)*(int*)((uint)val + 12u);
			int length = *(int*)((uint)val + 4u);
			int written = 0;
			for (int i = 0; i < length; i++)
			{
				if (s[i] == 37 && i + 2 < length && Ascii_IsXDigit((ushort)s[i + 1]) && Ascii_IsXDigit((ushort)s[i + 2]))
				{
					// '0'..'9' are 48..57; a letter ORed with 32 is lower case, and 'a' (97) is 10.
					int high = (s[i + 1] <= 57) ? (s[i + 1] - 48) : ((s[i + 1] | 32) - 87);
					int low = (s[i + 2] <= 57) ? (s[i + 2] - 48) : ((s[i + 2] | 32) - 87);
					s[written] = (sbyte)(high * 16 + low);
					i += 2;
				}
				else
				{
					s[written] = s[i];
				}
				written++;
			}
			s[written] = 0;
			*(int*)((uint)val + 4u) = written;
		}
	}

	/// <summary>
	/// Splits text into entries appended to value. An entry ends at any byte of delimiter met
	/// outside quotes; the quote character (when not 0) turns quoting on and off and is left out
	/// of the entry unless flag is nonzero. Unquoted spaces and control bytes 9 to 13 around an
	/// entry are dropped, and entries left empty are not added. Example: a, "b, c" ,d with
	/// delimiter "," and quote '"' gives a, then b, c, then d.
	/// </summary>
	public static unsafe void DStringSetAddSplitText(DStringSet* value, sbyte* text, sbyte* delimiter, sbyte quote, int flag)
	{
		DString* item = (DString*)Module.malloc(20u);
		sbyte* p = text;
		while (p != null)
		{
			Module.DString_Assign(item, (sbyte*)null);
			// keep is the entry's length up to its last byte that is not unquoted white space.
			int keep = 0;
			bool quoted = false;
			p = SkipSpaces(p);
			while (*p != 0)
			{
				sbyte c = *p;
				if (quote != 0 && c == quote)
				{
					quoted = !quoted;
					if (flag != 0)
					{
						Module.DString_AppendChar(item, c);
					}
					keep = *(int*)((uint)item + 4u);
				}
				else
				{
					if (!quoted && delimiter != null && Module.strchr(delimiter, c) != null)
					{
						break;
					}
					Module.DString_AppendChar(item, c);
					if (quoted || (c != 32 && (c < 9 || c > 13)))
					{
						keep = *(int*)((uint)item + 4u);
					}
				}
				p++;
			}
			if (keep > 0)
			{
				Module.DStringSet_Append(value, (sbyte*)*(int*)((uint)item + 12u), keep);
			}
			if (*p == 0)
			{
				break;
			}
			p++;
		}
		Module.DString_Destroy(item);
		Module.free(item);
	}
}
