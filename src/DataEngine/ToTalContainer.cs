/*
 * Keeps banknote tallies as lists of denomination entries plus bar codes, and can total, merge,
 * negate and subtract them. Optimize merges entries by denomination, and Dif relies on it to
 * compare two tallies one denomination at a time.
 */
using static SBProtocol.Result_Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataEngine
{
	[Serializable]
	public class ToTalContainer
	{
		/// <summary>
		/// Entries with the same denomination may appear more than once until Optimize merges them.
		/// </summary>
		public List<DenominationContainer> Notes;

		public List<string> BarCodes;

		public bool _WithErrors;

		public bool MustOverWrite { get; set; }

		/// <summary>
		/// Notes and BarCodes get new lists, but the entries are the same objects as in the source,
		/// and MustOverWrite is not copied. Notes must be non-null, because the list constructor
		/// throws on null.
		/// </summary>
		public ToTalContainer Clone()
		{
			return new ToTalContainer
			{
				Notes = new List<DenominationContainer>(Notes),
				_WithErrors = _WithErrors,
				BarCodes = ((BarCodes != null) ? BarCodes.ToList() : null)
			};
		}

		/// <summary>
		/// Appends without merging, so denominations can repeat. Both containers must have non-null
		/// lists, and the added entries are shared with tc.
		/// </summary>
		public void AddTotContainer(ToTalContainer tc)
		{
			Notes.AddRange(tc.Notes);
			BarCodes.AddRange(tc.BarCodes);
		}

		public bool IsEmpty
		{
			get
			{
				if (Notes != null && Notes.Count > 0)
				{
					return false;
				}
				if (BarCodes != null && BarCodes.Count > 0)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Clears only the notes and leaves bar codes in place. Clear empties both.
		/// </summary>
		public void Reset()
		{
			if (Notes != null)
			{
				Notes.Clear();
			}
		}

		public void Clear()
		{
			if (Notes != null)
			{
				Notes.Clear();
			}
			if (BarCodes != null)
			{
				BarCodes.Clear();
			}
		}

		public int NotesCount => Notes?.Sum((DenominationContainer note) => note.NotesCount) ?? 0;

		/// <summary>
		/// Sum of denomination times count, e.g. 2×50 plus 1×20 gives 120. Negated entries lower
		/// the total.
		/// </summary>
		public int NotesTotal => Notes?.Sum((DenominationContainer note) => note.Denomination * note.NotesCount) ?? 0;

		/// <summary>
		/// Makes every count zero or negative and every denomination non-negative. For example,
		/// 3×50 becomes -3×50, and -3×50 stays as it is.
		/// </summary>
		public void Negate()
		{
			if (Notes == null)
			{
				return;
			}
			foreach (DenominationContainer note in Notes)
			{
				note.NotesCount = ((note.NotesCount > 0) ? (-note.NotesCount) : note.NotesCount);
				note.Denomination = Math.Abs(note.Denomination);
			}
		}

		public override string ToString()
		{
			// Any exception while building the text falls back to the default type name.
			try
			{
				string result = NotesCount.ToString() + " / €" + NotesTotal;
				if (BarCodes != null)
				{
					result = result + " / " + BarCodes.Count.ToString() + " Bar codes";
				}
				return result;
			}
			catch
			{
				return base.ToString();
			}
		}

		/// <summary>
		/// Merges entries by denomination while holding a lock on this container. For example,
		/// [50×2, 20×1, 50×3] becomes [50×5, 20×1]. Each denomination gets a new entry, so this
		/// container's own entries stay as they are. _WithErrors is not carried over.
		/// </summary>
		public ToTalContainer Optimize()
		{
			lock (this)
			{
				Dictionary<int, DenominationContainer> totalNotes = new Dictionary<int, DenominationContainer>();
				if (Notes != null)
				{
					Notes.ForEach(delegate(DenominationContainer note)
					{
						if (!totalNotes.ContainsKey(note.Denomination))
						{
							totalNotes.Add(note.Denomination, new DenominationContainer { Denomination = note.Denomination, NotesCount = note.NotesCount });
						}
						else
						{
							totalNotes[note.Denomination].NotesCount += note.NotesCount;
						}
					});
				}
				return new ToTalContainer
				{
					BarCodes = ((BarCodes != null) ? new List<string>(BarCodes) : null),
					Notes = totalNotes.Values.ToList()
				};
			}
		}

		/// <summary>
		/// Bar-code counts are compared only when both lists exist. tc must not be null, because
		/// its NotesTotal is read. Two tallies with different denominations but the same value
		/// count as equal.
		/// </summary>
		public bool EqualsEx(ToTalContainer tc)
		{
			if (BarCodes != null && tc != null && tc.BarCodes != null && BarCodes.Count != tc.BarCodes.Count)
			{
				return false;
			}
			return NotesTotal == tc.NotesTotal;
		}

		/// <summary>
		/// Result holds new count minus old count for each denomination. For example, old {50×2}
		/// and new {50×5, 20×1} give {50×3, 20×1}. A denomination found only in old is added with
		/// its count negated. Both inputs are optimized first; their own entries stay as they are.
		/// </summary>
		public static ToTalContainer Dif(ToTalContainer tc_old, ToTalContainer tc_new)
		{
			ToTalContainer result = new ToTalContainer
			{
				BarCodes = new List<string>(),
				Notes = new List<DenominationContainer>()
			};
			ToTalContainer old_contents = tc_old.Optimize();
			ToTalContainer new_contents = tc_new.Optimize();
			new_contents.Notes.ForEach(delegate(DenominationContainer note)
			{
				DenominationContainer oldNote = old_contents.Notes.Where((DenominationContainer old) => old.Denomination == note.Denomination).FirstOrDefault();
				if (oldNote != null)
				{
					int countDifference = note.NotesCount - oldNote.NotesCount;
					DenominationContainer difference = new DenominationContainer
					{
						Denomination = note.Denomination,
						NotesCount = countDifference
					};
					result.Notes.Add(difference);
				}
				else
				{
					// The entry of new_contents, a merged copy of the new tally, is added as it is.
					result.Notes.Add(note);
				}
			});
			old_contents.Notes.ForEach(delegate(DenominationContainer note)
			{
				if (new_contents.Notes.Where((DenominationContainer newt) => newt.Denomination == note.Denomination).FirstOrDefault() == null)
				{
					DenominationContainer item = new DenominationContainer
					{
						Denomination = note.Denomination,
						NotesCount = -note.NotesCount
					};
					result.Notes.Add(item);
				}
			});
			return result.Optimize();
		}
	}
}
