using System;


namespace ElveRo.PG5.PasswordEval
{
	/// <summary>
	/// Heuristic strength score; the value is unbounded and can be negative.
	/// </summary>
	public static class PasswordEval
	{
		#region Constants

		const int ScallPasswordLength		= 4;	// Bonus points for total length
		const int ScallUppercaseLetters		= 2;	// Bonus points for uppercase letters
		const int ScallLowercaseLetters		= 2;	// Bonus points for lowercase letters
		const int ScallDigits				= 4;	// Bonus points for numbers			
		const int ScallSymbols				= 6;	// Bonus points for symbols	
		const int ScallMiddleNumberOrSymbols= 2;	// Bonus points for numbers or symbols in the middle of the password
		const int ScallRequirements			= 2;	// Bonus points for complying with password requirements

		const int ScallLetterOnly			= -1;	// Deducted points if password all letters
		const int ScallDigitOnly			= -1;	// Deducted points if password all numbers
		const int ScallRepeatedChar			= -1;	// Deducted points for repeated chars

		const int ScallConsecUppercaseLetters		= -2;	// Deducted points for repeated uppercase letters
		const int ScallConsecLowercaseLetters		= -2;	// Deducted points for repeated lowercase letters
		const int ScallConsecDigits					= -2;	// Deducted points for repeated digits
		const int ScallSequentialChars				= -3;	// Deducted points for sequential characters



		#endregion

		
		/// <summary>
		/// Requires a non-null pwd; an empty string scores 0.
		/// </summary>
		public static int Eval(string pwd)
		{
			//variables
			int nUpperCount=0, nLowerCount=0, nNumberCount=0, nSymbolCount=0, nMidCharCount=0, nTrailingCharCount=0, nRequirements=0,
				nRepChar=0, nConsecUppercaseLetters=0, nConsecLowercaseLetters=0, nConsecDigits=0, nConsecChar=0, nSeqChar=0;

			// Letter-only starts false for an empty password, so no length penalty applies to it.
			bool bIsLetterOnly=(pwd.Length>0), bIsDigitOnly=true, bHasLetter=false;

			int nRepercussions=0;			
			char cLastChar='\0';
			double nRepInc=0;
			bool bHadUpperCase = false, bHadLowerCase = false, bHadDigit = false;
			int nMajorityCount;

			// Score each character 
			for(int i=0; i<pwd.Length; i++)
			{
				char c = pwd[i];
				bool isLetter = char.IsLetter(c);
				bool isDigit  = char.IsDigit(c);
				// Separator characters such as spaces are counted neither as digits nor as
				// symbols.
				bool isSymbol = char.IsSeparator(c);
				bool isUpperCase = isLetter && char.IsUpper(c);
				bool isLowerCase = isLetter && char.IsLower(c);
				char lower = char.ToLower(c, System.Globalization.CultureInfo.CurrentCulture);

				if(isUpperCase) // UpperCase
					nUpperCount++;

				if(isLowerCase) // LowerCase
					nLowerCount++;
				
				if(isDigit) // Digit
					nNumberCount++;
				
				if (!isLetter && !isDigit && !isSymbol) // symbol
					nSymbolCount++;

				// Count non-letters after the first letter; trailing ones are subtracted later
				if(bHasLetter)
				{
					if(!isLetter)
					{
						// Non-letters after the first letter count as middle characters; the
						// trailing run is removed later, so only characters between letters earn
						// the bonus.
						nMidCharCount++;
						nTrailingCharCount++;
					}
					else
					{
						nTrailingCharCount=0;
					}
				}
				else
				{
					if(isLetter)
					{
						bHasLetter=true;
					}
				}

				bIsLetterOnly &= isLetter;
				bIsDigitOnly  &= isDigit;

				bool bFlag = false;

			
				// determine if the character is repeated

				for(int j=0; j<i; j++)
				{
					// Repeats are matched case-insensitively in the current culture.
					if (char.ToLower(pwd[j],System.Globalization.CultureInfo.CurrentCulture) == lower)
					{
						bFlag = true;

						// Closer repeats weigh more: in an 8-character password, a repeat 2
						// positions back adds 8/2 = 4.
						nRepInc+=(double)(pwd.Length)/(double)(i-j);
					}
				}

				// increment score if repeated
				if (bFlag)
				{
					nRepChar++;
				
					nRepInc*=2;

					// When every character is a repeat, the divisor would be zero, so the division
					// is skipped.
					if(nRepChar!=pwd.Length)
						nRepInc/=pwd.Length-nRepChar;

					// The total is rounded up after each repeated character, and it accumulates
					// across the whole password.
					nRepInc=(double)System.Math.Ceiling(nRepInc);
				
				}
				
				
				// Consecutive upper case characters
				if(isUpperCase)
				{
					if(bHadUpperCase)
						nConsecUppercaseLetters++;
					else
						bHadUpperCase=true;
				}					
				else
					bHadUpperCase=false;

				// Consecutive lower case characters
				if(isLowerCase)
				{
					if(bHadLowerCase)
						nConsecLowercaseLetters++;
					else
						bHadLowerCase=true;
				}					
				else
					bHadLowerCase=false;

				// Consecutive number characters
				if(isDigit)
				{
					if(bHadDigit)
						nConsecDigits++;
					else
						bHadDigit=true;
				}					
				else
					bHadDigit=false;
				

				// Sequential characters (123, 321, abc, cba ....)
				if(i>0)
				{
					// Neighbouring character codes one apart, rising or falling, count as
					// sequential; the penalty starts only once the run exceeds 2 steps.
					if(System.Math.Abs (lower - cLastChar) == 1)
					{
						nConsecChar ++;

						if(nConsecChar>2)
							nSeqChar++;
					}
					else
						nConsecChar=0;
				}				
				
				
				cLastChar=lower;
			}

			// Determine that password contains minimum requirements
			if(pwd.Length >= 8)
				nRequirements++;

			// Integer threeâ€‘quarters of the length, e.g. 10 characters gives 7, so a class needs
			// 8 or more to count.
			nMajorityCount = (pwd.Length*3)/4;

			// These points reward one character class dominating, not a mix of classes.
			if (nUpperCount > nMajorityCount )
			{
				nRequirements++;
			}
			if (nLowerCount > nMajorityCount )
			{
				nRequirements++;
			}
			if (nNumberCount > nMajorityCount )
			{
				nRequirements++;
			}
			if (nSymbolCount > nMajorityCount )
			{
				nRequirements++;
			}
			

			nRepercussions=0;

			
			nRepercussions += ScallPasswordLength * pwd.Length;

			// Add bonus points if password contains uppercase letters
			if (nUpperCount > 0)						
				nRepercussions += ScallUppercaseLetters * (pwd.Length - nUpperCount);

			// Add bonus points if password contains lowercase letters
			if (nLowerCount > 0)						
				nRepercussions += ScallLowercaseLetters * (pwd.Length - nLowerCount);

			// Add bonus points if password contains numeric characters
			if (bIsDigitOnly == false)				
				nRepercussions += ScallDigits * nNumberCount;

			// Add bonus points if password contains symbol characters
			nRepercussions += ScallSymbols * nSymbolCount;

			// Add bonus points if password contains mid-numeric/symbol characters
			nRepercussions += ScallMiddleNumberOrSymbols * (nMidCharCount - nTrailingCharCount);

			// add bonus points for holding all required characters
			nRepercussions += ScallRequirements * nRequirements;

			// Deduct points if password contains only letters
			if (bIsLetterOnly) 		
				nRepercussions += ScallLetterOnly * pwd.Length;

			// Deduct points if password contains only numbers
			if (bIsDigitOnly)				
				nRepercussions += ScallDigitOnly * pwd.Length;

			// Deduct points if password contains repeated characters
			nRepercussions += ScallRepeatedChar * (int)nRepInc;

			// Deduct points for consecutive uppercase letters
			nRepercussions += ScallConsecUppercaseLetters * nConsecUppercaseLetters;

			// Deduct points for consecutive lowercase letters
			nRepercussions += ScallConsecLowercaseLetters * nConsecLowercaseLetters;

			// Deduct points for consecutive number characters
			nRepercussions += ScallConsecDigits * nConsecDigits;

			// Deduct points for sequential characters 
			nRepercussions += ScallSequentialChars * nSeqChar;

			return nRepercussions;

		}
	}
}
