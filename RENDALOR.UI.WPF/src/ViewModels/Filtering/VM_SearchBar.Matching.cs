/*
 * Adds matching of search tokens against a list of objects compared through IEquatable<String>.
 * Parse tokenizes the input and then runs Match. Matched tokens are kept in two dictionaries, one
 * per direction, and their objects go into Matched; other tokens are kept in UnmatchedTokens.
 * RemoveToken and Clear go through RemoveMatch for matched tokens, so these stores change
 * together.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace RENDALOR.UI.WPF.ViewModels.Filtering
{
    [DataContract]
    public class VM_SearchBar<T> : VM_SearchBar where T : IEquatable<String>
    {
        [JsonConstructor]
        protected VM_SearchBar() 
        {
            TokensMatched   = new Dictionary<String, T>();
            MatchedTokens   = new Dictionary<T, String>();
            UnmatchedTokens = new ObservableCollection<String>();
        }

        public VM_SearchBar(IList<T> comparableObjects, ObservableCollection<T> matched) : this()
        {
            ComparableObjects = comparableObjects ?? throw new ArgumentNullException(nameof(comparableObjects));
            Matched = matched ?? throw new ArgumentNullException(nameof(matched));
        }


        private   IList<T>                  ComparableObjects                                            { get; }
        public    ObservableCollection<T>   Matched                                                      { get; }

        private   Dictionary<String, T>     TokensMatched                                                { get; }
        private   Dictionary<T, String>     MatchedTokens                                                { get; }
        public    ObservableCollection<String> UnmatchedTokens                                           { get; }

        /// <summary>
        /// Example with separator ';', Input "ab" and matched tokens "x" and "y": the result is
        /// "ab;x;y;", so matched tokens are kept even though they are hidden from the visible text.
        /// </summary>
        protected override String GetSerializableInputString()
        {
            var input  = Input;
            var result = String.Empty;
            if (!String.IsNullOrEmpty(input))
                result += input + Separator;

            if (TokensMatched?.Count > 0)
                result += String.Join($"{Separator}", TokensMatched.Keys) + Separator;
            return result;
        }

        /// <summary>
        /// A token is removed only where it forms a whole segment, so "cat" is cut from "cat;dog",
        /// leaving ";dog", but "concat;dog" is left as it is.
        /// </summary>
        protected override String GetVisibleInputString(String rawInput)
        {
            if (!String.IsNullOrEmpty(rawInput))
                return MatchedTokens.Values.Aggregate(rawInput, (current, token) => Regex.Replace(current, $"(?<=^|{Regex.Escape(Separator.ToString())}){Regex.Escape(token)}(?={Regex.Escape(Separator.ToString())}|$)", String.Empty));
            return String.Empty;
        }

        protected override void Parse(String input)
        {
            base.Parse(input);
            // A search bar built by the JSON constructor has neither collection set, so no
            // matching happens.
            if (ComparableObjects != null && Matched != null)
                Match();
        }

        /// <summary>
        /// T.Equals(String) decides what counts as a match.
        /// </summary>
        protected virtual void Match()
        {
            foreach (var token in Tokens)
            {
                var match  = ComparableObjects.ToList().FirstOrDefault(e => e.Equals(token));
                // Every non-empty token goes into UnmatchedTokens first, then a matched one is
                // taken out again.
                if (!String.IsNullOrEmpty(token) && !UnmatchedTokens.Contains(token))
                    UnmatchedTokens.Add(token);

                if (match != null)
                {
                    AddMatch(token, match);
                    UnmatchedTokens.Remove(token);
                    continue;
                }
            }

            // Unmatched tokens from earlier input that are no longer among Tokens are dropped; the
            // copy lets the loop change the collection.
            foreach (var token in UnmatchedTokens.ToList())
                if (!Tokens.Contains(token))
                    UnmatchedTokens.Remove(token);

            OnPropertyChanged(nameof(Input));
        }

        /// <summary>
        /// Only unmatched tokens are removed here; matched ones stay.
        /// </summary>
        protected override void CleanOldTokens(IEnumerable<String> newTokens)
        {
            foreach (var token in UnmatchedTokens.ToList().Where(t => !newTokens.Contains(t)))
                RemoveToken(token);
        }


        /// <summary>
        /// A token that is already matched is ignored, so its first matched object is kept.
        /// </summary>
        public virtual void AddMatch(String token, T match)
        {
            if (TokensMatched.ContainsKey(token))
                return;

            TokensMatched[token] = match;
            MatchedTokens[match] = token;

            // The token is cut out of the raw text with the same whole-segment pattern that
            // GetVisibleInputString uses.
            if (!String.IsNullOrEmpty(_rawInput) && _rawInput.Contains(token))
                _rawInput = Regex.Replace(_rawInput, $"(?<=^|{Regex.Escape(Separator.ToString())}){Regex.Escape(token)}(?={Regex.Escape(Separator.ToString())}|$)", "");

            base.AddToken(token);
            Matched.Add(match);
        }

        /// <summary>
        /// Objects without a matched token are ignored.
        /// </summary>
        public virtual void RemoveMatch(T match)
        {
            if (!MatchedTokens.TryGetValue(match, out var token))
                return;

            MatchedTokens.Remove(match);
            TokensMatched.Remove(token);
            base.RemoveToken(token);
            Matched.Remove(match);
        }

        /// <summary>
        /// RemoveMatch calls base.RemoveToken, so routing matched tokens there does not recurse.
        /// </summary>
        protected override void RemoveToken(String token)
        {
            if (!TokensMatched.TryGetValue(token, out var match))
                base.RemoveToken(token);
            else
                RemoveMatch(match);
            UnmatchedTokens.Remove(token);
        }

        /// <summary>
        /// Matched is copied because RemoveMatch removes from it during the loop.
        /// </summary>
        public override void Clear()
        {
            foreach (var match in Matched.ToList())
                RemoveMatch(match);
            base.Clear();
        }
    }
}
